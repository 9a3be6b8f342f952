/*
 * Picks the icon image for a sensor type by file name. Several related types share one icon, and
 * any type not listed falls back to the unknown-sensor icon.
 */
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using Xamarin.Forms;

namespace SellaNia.Utils.UtilsHelpers
{
    public static class SensorHelper
    {
        public static ImageSource GetSensorIconByType(SensorTypeEnum type)
        {
            // Case labels stacked without a return fall through to the next return, so every type
            // in a group gets the same image.
            switch (type)
            {
                // Both ignition kinds map to the same ignition icon.
                case SensorTypeEnum.Ignition:
                case SensorTypeEnum.XLD_Ignition:
                    return ImageSource.FromFile("ic_ignition");
                case SensorTypeEnum.Temperature:
                    return ImageSource.FromFile("ic_sensor_temperature_24px_black");
                case SensorTypeEnum.Humidity:
                    return ImageSource.FromFile("ic_sensor_humidity_24px_black");
                case SensorTypeEnum.Output:
                    return ImageSource.FromFile("ic_sensor_output_24px_black");
                case SensorTypeEnum.Analog:
                    return ImageSource.FromFile("ic_sensor_analog_24px_black");
                // Badge readings use the code icon, and no other type shares it.
                case SensorTypeEnum.Badge:
                    return ImageSource.FromFile("ic_sensor_code_24px_black");
                case SensorTypeEnum.PTO:
                    return ImageSource.FromFile("ic_sensor_pto_24px_black");
                case SensorTypeEnum.Panic:
                    return ImageSource.FromFile("ic_sensor_panic_24_black");
                // Harsh events, harsh vibration and permissible speed share the driver behaviour
                // icon.
                case SensorTypeEnum.Harsh:
                case SensorTypeEnum.HarshVibration:
                case SensorTypeEnum.PermissibleSpeed:
                    return ImageSource.FromFile("ic_sensor_driverbehavior_24px_black");
                // All four ECM speed variants use the ECM speed icon rather than the general ECM
                // one.
                case SensorTypeEnum.ECMSpeed:
                case SensorTypeEnum.ECMSpeedCruise:
                case SensorTypeEnum.ECMSpeedPTO:
                case SensorTypeEnum.ECMSpeedAccel:
                    return ImageSource.FromFile("ic_ecm_speed");
                // Engine RPM types and every OBD2 reading listed here share the general ECM icon.
                // A new OBD2 type gets this icon only if it is added to this group.
                case SensorTypeEnum.ECMRPM:
                case SensorTypeEnum.ECMRPMPTO:
                case SensorTypeEnum.ECMRPMDecel:
                case SensorTypeEnum.ECMRPMCruise:
                case SensorTypeEnum.OBD2EngineRPM:
                case SensorTypeEnum.OBD2ThrottlePosition:
                case SensorTypeEnum.OBD2BarometricPressure:
                case SensorTypeEnum.OBD2CoolantTemperature:
                case SensorTypeEnum.OBD2OilTemperature:
                case SensorTypeEnum.OBD2AirIntakeTemperature:
                case SensorTypeEnum.OBD2OilLevel:
                case SensorTypeEnum.OBD2FuelRate:
                case SensorTypeEnum.OBD2FuelLevel:
                case SensorTypeEnum.OBD2FuelPressure:
                case SensorTypeEnum.OBD2Load:
                case SensorTypeEnum.OBD2AWO:
                case SensorTypeEnum.OBD2SCRDEF_Level:
                case SensorTypeEnum.OBD2SCRTemperature:
                case SensorTypeEnum.OBD2SCR_Quality:
                case SensorTypeEnum.OBD2Voltage:
                case SensorTypeEnum.OBD2OdometerEngine:
                case SensorTypeEnum.OBD2EngineHours:
                case SensorTypeEnum.OBD2OtherFault:
                    return ImageSource.FromFile("ic_sensor_ecm_24px_black"); 
                case SensorTypeEnum.Trip:
                    return ImageSource.FromFile("ic_sensor_trip_24px_black");
                case SensorTypeEnum.Pressure:
                    return ImageSource.FromFile("ic_sensor_pressure_24px_black");
                case SensorTypeEnum.Light:
                    return ImageSource.FromFile("ic_sensor_light_24px_black");
                // Any value not matched above, including new enum members, shows the
                // unknown-sensor icon instead of failing.
                default:
                    return ImageSource.FromFile("ic_sensor_unknown_black");
            }
        }
    }
}
