namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Unknown is 0 so that an unset field reads as unknown. 5 is unused, and FuelLevel sits on its
    /// own at 200.
    /// </summary>
    public enum SensorTypeEnum
    {
        Unknown = 0,
        Input = 1,
        Temperature = 2,
        ThermoKing = 3,
        Humidity = 4,
        /// <summary>
        /// The value 5 is skipped.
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
        /// Standalone value, apart from the 0 to 42 range.
        /// </summary>
        FuelLevel = 200
    }
}
