/*
 * Draws a yellow highlight circle around the selected map pin, driven by a 35 ms Rx interval
 * stored in the map's RefreshTimer. Each tick chooses either a static circle (POIs and inactive
 * assets) or a pulsing one (all other assets). Both variants queue their work to the main thread.
 * There they remove the circle when nothing is selected or followed, resize and recolour the
 * existing circle, or build a new one. The circle is found by its tag string, and the fill alpha
 * is a static field shared by every map.
 */
using SellaNia.UI.Controllers;
using SellaNia.Data.DataObjects;
using System;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Linq;
using ZentaTro.SellaNia.API.Contracts.Enums;
using System.Drawing;

namespace SellaNia.UI.Helpers.FCGoogleMapHelpers
{
	public static class FCGoogleMapAnimation
	{
		//Constants
		private const string MARKER_ANIMATION_CIRCLE_TAG = "animation_tag";
        /// <summary>
        /// 35 ms gives about 28 ticks a second, so a pulse cycle of about 61 ticks lasts roughly
        /// 2.1 s if each queued update lands before the next tick.
        /// </summary>
        public const int MARKER_ANIMATION_REFRESH_INTERVAL = 35;

		//Defaults
		//Buffer
		private const double MARKER_ANIMATION_MAX_TRANSPARENCY_ALPHA = 1; //(0 is 100% transparent - 1 is 100% non-transparent)
		/// <summary>
		/// This colour is used for both stroke and fill; the fill is this colour with its alpha
		/// multiplied by _bufferFillAlpha.
		/// </summary>
		private static Xamarin.Forms.Color _bufferStrokeColor = Xamarin.Forms.Color.Yellow;
		/// <summary>
		/// Because it is static, every map and every timer reads and writes the same value. Both
		/// creation paths set it to 1 before building a circle, and the pulse lowers it by 0.0115
		/// per growing tick.
		/// </summary>
		private static double _bufferFillAlpha = DEFAULT_BUFFER_COLOR_ALPHA;
		private const double DEFAULT_BUFFER_COLOR_ALPHA = 0.2;

		private const int DEFAULT_ANIMATION_PIN_Z_INDEX = 998;

		/// <summary>
		/// Disposing the subscription stops further ticks, but a circle already on the map stays
		/// until RemoveAnimationCircleFromMap runs. Main-thread work queued by earlier ticks may
		/// still run. Nulling the field lets CreateAssetMarkerAnimation start a new timer.
		/// </summary>
		public static void RemoveMarkerAnimation(this FCGoogleMap fcGoogleMap)
		{
            if (fcGoogleMap.RefreshTimer != null)
            {
                fcGoogleMap.RefreshTimer.Dispose();
                fcGoogleMap.RefreshTimer = null;
            }
		}

		/// <summary>
		/// A timer starts only when none is running, so an existing timer keeps the asset it
		/// captured. Status is read on every tick, so a status change on the same AssetDbo object
		/// switches between the static and pulsing circle.
		/// </summary>
		public static void CreateAssetMarkerAnimation(this FCGoogleMap fcGoogleMap, AssetDbo selecteAssetDbo)
		{
            if (fcGoogleMap.RefreshTimer == null)
            {
                fcGoogleMap.RefreshTimer = Observable.Interval(TimeSpan.FromMilliseconds(MARKER_ANIMATION_REFRESH_INTERVAL))
                                     .SubscribeOn(NewThreadScheduler.Default)
                                     .Subscribe(x =>
                                                {
                                                    switch (selecteAssetDbo.Status)
                                                    {
                                                        // Invalid, Disabled and NotInUse assets get a
                                                        // fixed-size circle; every other status pulses.
                                                        case AssetStatusEnum.Invalid:
                                                        case AssetStatusEnum.Disabled:
                                                        case AssetStatusEnum.NotInUse:
                                                            AddStaticMarkerCircle(fcGoogleMap);
                                                            break;
                                                        default:
                                                            UpdateMarkerAnimation(fcGoogleMap);
                                                            break;
                                                    }
                                                });
            }
		}

		public static void CreatePoiMarkerAnimation(this FCGoogleMap fcGoogleMap, PoiDbo selecteAssetDbo)
		{
			// Unlike the asset version, this replaces RefreshTimer, disposing the previous one
			// first.
			fcGoogleMap.RemoveMarkerAnimation();
			fcGoogleMap.RefreshTimer = Observable.Interval(TimeSpan.FromMilliseconds(MARKER_ANIMATION_REFRESH_INTERVAL))
								 .SubscribeOn(NewThreadScheduler.Default)
								 .Subscribe(x =>
											{
											   // Every tick draws the static circle, so POI
											   // highlights never pulse.
											   AddStaticMarkerCircle(fcGoogleMap);
										   });
		}

		/// <summary>
		/// This runs on the calling thread rather than being queued, and it only moves an existing
		/// circle; it never creates one.
		/// </summary>
		public static void RepositionMarkerAnimation(this FCGoogleMap fcGoogleMap, Position newAnimationPosition)
		{
			if (fcGoogleMap.IsMarkerAnimationOnMap())
			{
				var animationCircle = fcGoogleMap?.Circles?.FirstOrDefault(x => x.Tag != null && x.Tag.ToString() == MARKER_ANIMATION_CIRCLE_TAG);
				if (animationCircle != null)
				{
					animationCircle.Center = newAnimationPosition;
				}

			}
		}

        public static void RemoveAnimationCircleFromMap(this FCGoogleMap fcGoogleMap)
		{
            // The removal is queued to the main thread, so it happens after work already queued,
            // not when this method returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                fcGoogleMap?.Circles?.Remove(fcGoogleMap.Circles.FirstOrDefault(x => x.Tag != null && x.Tag.ToString() == MARKER_ANIMATION_CIRCLE_TAG));
            });
		}

		private static void UpdateAnimationCircle(FCGoogleMap fcGoogleMap, Distance distanceRadius, System.Drawing.Color fillColor)
		{
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Nothing changes if the tagged circle was removed between queuing and running
                    // this lambda.
                    if (fcGoogleMap.IsMarkerAnimationOnMap())
                    {
                        var animationCircle = fcGoogleMap.Circles.FirstOrDefault(x => x.Tag != null && x.Tag.ToString() == MARKER_ANIMATION_CIRCLE_TAG);
                        if (animationCircle != null)
                        {
                            animationCircle.Radius = distanceRadius;
                            animationCircle.FillColor = fillColor;
                            animationCircle.ZIndex = DEFAULT_ANIMATION_PIN_Z_INDEX;
                        }
                    }
                });
            }
            catch (Exception)
            {
            }
		}

		private static bool IsMarkerAnimationOnMap(this FCGoogleMap fcGoogleMap)
		{
			// The match uses the tag's string form, so any circle whose Tag prints as the constant
			// counts as the animation circle.
			return fcGoogleMap?.Circles?.FirstOrDefault(x => x.Tag != null && x.Tag.ToString() == MARKER_ANIMATION_CIRCLE_TAG) != null;
		}

		/// <summary>
		/// Callers run this inside lambdas queued to the main thread. The circle is added only
		/// while following an asset or when the selected pin is a POI, so a selected asset that is
		/// not followed gets no circle here. The presence check keeps a second circle out when two
		/// queued creations run back to back.
		/// </summary>
		private static void AddAnimationCircleToMapCircles(FCGoogleMap fcGoogleMap, Circle newCircle)
		{
            try
            {
                lock (fcGoogleMap.MarkerAnimationLock)
                {
                    var selectedMapItem = fcGoogleMap.SelectedPin?.Tag as MapItemDetailDbo;
                    if ( fcGoogleMap.IsFollowingAsset 
                        || selectedMapItem?.MapItemType == (int)MapItemTypeDbo.Poi)
                    {
                        if (!fcGoogleMap.IsMarkerAnimationOnMap())
                        {
                            fcGoogleMap.Circles.Add(newCircle);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// This is the fixed-size variant: the circle is 45% of the zoom-based radius at full
		/// alpha. It is created on one tick and resized on later ticks as the zoom changes.
		/// </summary>
		private static void AddStaticMarkerCircle(FCGoogleMap fcGoogleMap)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				if (fcGoogleMap.SelectedPin == null && !fcGoogleMap.IsFollowingAsset)
				{
					RemoveAnimationCircleFromMap(fcGoogleMap);
				}
			});

           
            // This check runs on the main thread, while the removal above is queued twice, so it
            // can still see the circle that removal will delete.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (fcGoogleMap.IsMarkerAnimationOnMap() && fcGoogleMap.SelectedPin != null)
                {
                    // Example: zoom 15 at latitude 30 gives a base of about 221 m, so the static
                    // circle is about 99.5 m.
                    double circleRadius = GetCircleRadiusByMapZoom(fcGoogleMap.DynamicCameraZoom, fcGoogleMap.SelectedPin.Position) * .45;

                    Distance newRadiusDistance = new Distance(circleRadius);

                    _bufferFillAlpha = MARKER_ANIMATION_MAX_TRANSPARENCY_ALPHA;
                    var fillColorPoint = _bufferStrokeColor.MultiplyAlpha(_bufferFillAlpha);
                    UpdateAnimationCircle(fcGoogleMap, newRadiusDistance, fillColorPoint);

                }
                else
                {
                    _bufferFillAlpha = MARKER_ANIMATION_MAX_TRANSPARENCY_ALPHA;

                    // Creation runs in a further queued step, which checks the selected pin again
                    // before building anything.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (fcGoogleMap.SelectedPin == null)
                        {
                            RemoveAnimationCircleFromMap(fcGoogleMap);
                            return;
                        }

                        var selectedMapItem = fcGoogleMap.SelectedPin?.Tag as MapItemDetailDbo;

                        // Only Asset and Poi items get a circle. A pin whose Tag is not a
                        // MapItemDetailDbo also stops here, since both comparisons then see null.
                        if (selectedMapItem?.MapItemType != (int)MapItemTypeDbo.Asset && selectedMapItem?.MapItemType != (int)MapItemTypeDbo.Poi)
                            return;

                        double circleRadius = GetCircleRadiusByMapZoom(fcGoogleMap.DynamicCameraZoom, fcGoogleMap.SelectedPin.Position) * .45;

                        Circle animationCircle = new Circle
                        {
                            Tag = MARKER_ANIMATION_CIRCLE_TAG,
                            Radius = new Distance(circleRadius)
                        };
                        animationCircle.StrokeColor = _bufferStrokeColor;
                        animationCircle.FillColor = _bufferStrokeColor.MultiplyAlpha(_bufferFillAlpha);
                        animationCircle.StrokeWidth = 0;
                        animationCircle.Center = new Position(fcGoogleMap.SelectedPin.Position.Latitude, fcGoogleMap.SelectedPin.Position.Longitude);
                        animationCircle.ZIndex = DEFAULT_ANIMATION_PIN_Z_INDEX;

                        AddAnimationCircleToMapCircles(fcGoogleMap, animationCircle);


                    });
                }
            });
		}

        /// <summary>
        /// This is the pulse variant: each tick grows the circle from 5% towards 90% of the
        /// zoom-based radius while fading it, then snaps back. Example with zoom unchanged: a new
        /// circle starts at 0.5%, and the next tick lifts it to 5%. It then grows 5% per tick; 0.05
        /// × 1.05^60 ≈ 0.93 passes 0.9 after 60 growth ticks. By then alpha has fallen from 1 to
        /// about 0.31, and the following tick restarts the cycle.
        /// </summary>
        private static void UpdateMarkerAnimation(FCGoogleMap fcGoogleMap)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (fcGoogleMap.SelectedPin == null && !fcGoogleMap.IsFollowingAsset)
                {
                    RemoveAnimationCircleFromMap(fcGoogleMap);
                }
            });


            Device.BeginInvokeOnMainThread(() =>
            {
                if (fcGoogleMap.IsMarkerAnimationOnMap() && fcGoogleMap.SelectedPin != null)
                {
                    double originalCircleRadius = GetCircleRadiusByMapZoom(fcGoogleMap.DynamicCameraZoom, fcGoogleMap.SelectedPin.Position);
                    // The 5% radius is both the floor for a new circle and the size the pulse
                    // restarts from.
                    double circleRadius = originalCircleRadius * 0.05;

                    Distance newRadiusDistance = new Distance(circleRadius);

                    var animationCircle = fcGoogleMap.Circles.FirstOrDefault(
                        x => x.Tag != null && x.Tag.ToString() == MARKER_ANIMATION_CIRCLE_TAG);
                    if (animationCircle != null)
                    {
                    
                        // The base is recomputed each tick, so zooming moves the point where
                        // growth stops.
                        if (animationCircle.Radius.Meters < originalCircleRadius * 0.9)
                        {
                            _bufferFillAlpha -= .0115;
                            // A circle smaller than 5%, such as a new one at 0.5%, jumps straight
                            // to 5%; otherwise it grows by 5% of its own radius.
                            double circleIncreasedRadius = circleRadius > animationCircle.Radius.Meters ? circleRadius : animationCircle.Radius.Meters * 1.05;
                            newRadiusDistance = new Distance(circleIncreasedRadius);
                        }
                        else
                        {
                            // newRadiusDistance still holds the 5% value here, so this tick
                            // shrinks the circle back while alpha returns to 1.
                            _bufferFillAlpha = MARKER_ANIMATION_MAX_TRANSPARENCY_ALPHA;
                        }

                        UpdateAnimationCircle(fcGoogleMap, newRadiusDistance, _bufferStrokeColor.MultiplyAlpha(_bufferFillAlpha));
                    }

                }
                else
                {
                    // This branch is reached when there is no circle or no selected pin. Any
                    // leftover circle is removed and a fresh one is built in a later queued step.
                    _bufferFillAlpha = MARKER_ANIMATION_MAX_TRANSPARENCY_ALPHA;
                    RemoveAnimationCircleFromMap(fcGoogleMap);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (fcGoogleMap.SelectedPin == null)
                        {
                            return;
                        }

                        var selectedMapItem = fcGoogleMap.SelectedPin?.Tag as MapItemDetailDbo;

                        if (selectedMapItem?.MapItemType != (int)MapItemTypeDbo.Asset && selectedMapItem?.MapItemType != (int)MapItemTypeDbo.Poi)
                            return;

                        double circleRadius = GetCircleRadiusByMapZoom(fcGoogleMap.DynamicCameraZoom, fcGoogleMap.SelectedPin.Position);

                        // The circle starts at 0.5% of the base radius, so the next tick's growth
                        // step lifts it to 5%.
                        Circle animationCircle = new Circle
                        {
                            Tag = MARKER_ANIMATION_CIRCLE_TAG,
                            Radius = new Distance(circleRadius * 0.005)
                        };
                        animationCircle.StrokeColor = _bufferStrokeColor;
                        animationCircle.FillColor = _bufferStrokeColor.MultiplyAlpha(_bufferFillAlpha);
                        animationCircle.StrokeWidth = 0;
                        animationCircle.Center = new Position(fcGoogleMap.SelectedPin.Position.Latitude, fcGoogleMap.SelectedPin.Position.Longitude);
                        animationCircle.ZIndex = DEFAULT_ANIMATION_PIN_Z_INDEX;

                        AddAnimationCircleToMapCircles(fcGoogleMap, animationCircle);
                    });
                }
            });
        }

        /// <summary>
        /// Returns a radius in meters that halves with each zoom level and narrows towards the
        /// poles. The result is 2^(21 − zoom) × 1128.49722 × 0.0027 times a band factor minus
        /// |latitude| / 45. Example: zoom 15, latitude 30 (band above 20, factor 1.8): 64 ×
        /// 1128.49722 × 0.0027 ≈ 195.0, times 1.8 − 0.667 ≈ 1.133, gives about 221 m.
        /// </summary>
        private static double GetCircleRadiusByMapZoom(double cameraZoom, Position position)
        {
            var absLatitude = Math.Abs(position.Latitude);
            var alteredZoomConstant = Math.Pow(2, 21 - cameraZoom);
            var alteredLatitudeConstant = alteredZoomConstant * 1128.49722;
            var latitudeConstant = alteredLatitudeConstant * .0027;

            var fullDegreesValue = absLatitude * 2 / 90;

            var circleRadius = latitudeConstant * (2 - fullDegreesValue);

            // Every band assigns circleRadius, and for latitudes within ±90 every factor is
            // positive; at 90 degrees the top band gives 2.025 − 2 = 0.025 of the base.
            if (absLatitude > 80)
            {
               circleRadius = latitudeConstant * (2.025 - fullDegreesValue);
            }
			else if (absLatitude > 50)
			{
                circleRadius = latitudeConstant * (2.025 - fullDegreesValue);
            }
			else if (absLatitude > 40)
			{
                circleRadius = latitudeConstant * (2 - fullDegreesValue);
            }
			else if (absLatitude > 30)
            {
                circleRadius = latitudeConstant * (1.9 - fullDegreesValue);
            }
			else if (absLatitude > 20)
			{
                circleRadius = latitudeConstant * (1.8 - fullDegreesValue);
            }
			else if (absLatitude > 10)
			{
                circleRadius = latitudeConstant * (1.7 - fullDegreesValue);
            }
			else
			{
                circleRadius = latitudeConstant * (1.5 - fullDegreesValue);
            }

            return circleRadius;
        }
	}
}
