namespace PririVio.Model;
/// <summary>
/// Values 0 and 1 are set explicitly, so stored or sent numbers stay fixed.
/// </summary>
public enum UpLoadType
{
    File = 0,
    Folder = 1
}

/// <summary>
/// Members are numbered by their order, so inserting one shifts the values after it.
/// </summary>
public enum WindowStatusEnum {
    close,
    open,
    top,
    shrink,
    mini,
    defaultt,
    max,
    Normal,
    Maximum,
    Mini,
    Min,
    MinToTray,
    Show,
    Top,
    CancelTop,
    CancelMax,
    SHOW,
    HIDE,
    TOP,
    MIN,
    MAX_MIN,
    FULL_SCREEN,
    EXIT_FULL_SCREEN
}

public enum WindowTypeEnum
{
    root,
    chat,
    inbox,
    img,
    手机端
}
