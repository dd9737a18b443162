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
        Later = Wait,
        Hour = OneHour,
        halfHourLater = OneHour,
        DoubleHour = TowHour,
        oneHourLater = TowHour,
        twoHourLater = ThreeHour
    }
}
