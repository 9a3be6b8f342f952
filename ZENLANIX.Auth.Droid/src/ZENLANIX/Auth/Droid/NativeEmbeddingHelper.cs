/*
 * Rebuilds a Xamarin.Forms page from the string extras of an Android intent. GetNavigationDetails
 * reads the view model type name, the args type name and the JSON args. GetPage turns those names
 * into types, deserializes the args and calls the navigator's generic ResolvePage through
 * reflection.
 */
using System;
using Android.Content;
using ZENLANIX.Auth;
using ZENLANIX.Auth.XamarinForms;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ZENLANIX.Auth.Droid
{
    public static class NativeEmbeddingHelper
    {
        public static ContentPage GetPage(IFCAuthNavigator navigator, string viewModelTypeString, string argsTypeString, string argsDataString)
        {
            if (string.IsNullOrEmpty(viewModelTypeString))
            {
                throw new ArgumentException("viewModelTypeString is null or empty!");
            }

            var viewModelType = Type.GetType(viewModelTypeString);
            object args = null;
            // Args are deserialized only when a type name was sent. Otherwise ResolvePage receives
            // null.
            if (argsTypeString != null)
            {
                var argsType = Type.GetType(argsTypeString);
                // Reflection selects the static DeserializeObject(string, Type) overload, so args
                // comes back as an instance of argsType rather than a generic JSON object.
                args = typeof(JsonConvert).GetMethod(nameof(JsonConvert.DeserializeObject), new[] { typeof(string), typeof(Type) }).Invoke(navigator, new object[] { argsDataString, argsType });
            }

         // ResolvePage is generic over the view model, so the runtime type is bound with
         // MakeGenericMethod, and args is passed as its single parameter.
         return (ContentPage)typeof(IFCAuthNavigator).GetMethod(nameof(IFCAuthNavigator.ResolvePage)).MakeGenericMethod(viewModelType).Invoke(navigator, new object[] { args });
        }

        /// <summary>
        /// GetStringExtra returns null for a missing extra, so a request sent without args has null
        /// ArgsType and ArgsData.
        /// </summary>
        public static AndroidNavigationRequest GetNavigationDetails(Intent intent)
        {
            var viewModelType = intent.GetStringExtra(AndroidAuthConstants.ViewModelType);
            var argsType = intent.GetStringExtra(AndroidAuthConstants.ArgsType);
            var args = intent.GetStringExtra(AndroidAuthConstants.Args);

            return new AndroidNavigationRequest
            {
                ViewModelType = viewModelType,
                ArgsType = argsType,
                ArgsData = args
            };
        }
    }

    public class AndroidNavigationRequest
    {
        public string ViewModelType { get; set; }
        public string ArgsType { get; set; }
        public string ArgsData { get; set; }
    }
}
