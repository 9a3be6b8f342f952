/*
 * Numbers each sensor type with an explicit integer, so a value keeps its meaning when members are
 * added or moved. Some later names reuse an existing value as aliases, so Enum.ToString on such a
 * value may give either name.
 */
namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    public enum SensorTypeEnum
    {
        /// <summary>
        /// Zero is the default for an unset field of this type, so it reads as Unknown.
        /// </summary>
        Unknown = 0,
        Input = 1,
        Temperature = 2,
        ThermoKing = 3,
        Humidity = 4,
        /// <summary>
        /// No member takes the value 5; casting 5 to this enum still succeeds but matches no name.
        /// </summary>
        Analog = 6,
        Code = 7,
        Output = 8,
        Radio = 9,
        Ignition = 10,
        RadioSwitch = 11,
        RapidAcceleration = 12,
        HarshBreaking = 13,
        PTO = 14,
        HarshCornering = 15,
        RPM = 16,
        PercentLoadAtCurrentSpeed = 17,
        CruiseControlState = 18,
        WaterInFuel = 19,
        ThrottlePosition = 20,
        EngineCoolantLevel = 21,
        EngineOilPressure = 22,
        EngineCoolantPressure = 23,
        EngineCoolantTemperature = 24,
        FuelDeliveryPressure = 25,
        EngineOilTemperature = 26,
        TransmissionOilTemperature = 27,
        ParkingBrakeSwitch = 28,
        BrakeApplicationPressure = 29,
        BrakePedalPosition = 30,
        FuelLevelTankOne = 31,
        FuelLevelTankTwo = 32,
        MIL = 33,
        DriverSeatBelt = 34,
        FourWheelDrive = 35,
        ECMSpeed = 36,
        PassengerSeatBelt = 37,
        Gear = 38,
        TripTypeIndicator = 39,
        BarometricPressure = 40,
        Light = 41,
        Panic = 42,
        /// <summary>
        /// FuelLevel sits apart at 200, so the types below resume at 43 rather than 201.
        /// </summary>
        FuelLevel = 200,
        // The names the sensor list uses: three for existing types, the others types of their own.
        Badge = Code, ECMRPM = RPM, Trip = TripTypeIndicator,
        /// <summary>
        /// These run from 43 after Panic up to Pressure at 72, so a new type needs an unused value
        /// such as 73.
        /// </summary>
        XLD_Ignition = 43, Harsh = 44, HarshVibration = 45, PermissibleSpeed = 46,
        ECMSpeedCruise = 47, ECMSpeedPTO = 48, ECMSpeedAccel = 49, ECMRPMPTO = 50,
        ECMRPMDecel = 51, ECMRPMCruise = 52, OBD2EngineRPM = 53, OBD2ThrottlePosition = 54,
        OBD2BarometricPressure = 55, OBD2CoolantTemperature = 56, OBD2OilTemperature = 57,
        OBD2AirIntakeTemperature = 58, OBD2OilLevel = 59, OBD2FuelRate = 60, OBD2FuelLevel = 61,
        OBD2FuelPressure = 62, OBD2Load = 63, OBD2AWO = 64, OBD2SCRDEF_Level = 65,
        OBD2SCRTemperature = 66, OBD2SCR_Quality = 67, OBD2Voltage = 68, OBD2OdometerEngine = 69,
        OBD2EngineHours = 70, OBD2OtherFault = 71, Pressure = 72
    }
}
