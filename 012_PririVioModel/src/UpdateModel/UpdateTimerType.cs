namespace PririVio.Model.UpdateModel
{
    /// <summary>
    /// Wait is 0. The others follow in order, one to three hours.
    /// </summary>
    public enum UpdateTimerType
    {
        Wait = 0,
        OneHour, 
        TowHour,
        ThreeHour,
        halfHourLater,
        Later = Wait,
        Hour = OneHour,
        oneHourLater = OneHour,
        DoubleHour = TowHour,
        twoHourLater = TowHour
    }
}
