/// <summary>
/// $TaskNotificationLifeScope$类,任务提醒消息生命周期范围
/// </summary>

namespace PririVio.Model.DataModels;

/// <summary>
/// Index of the reminder popup and whether it is shown or closed.
/// </summary>
public class TaskNotificationLifeScope
{
    public int Index { get; set; }

    public TaskNotificationLifeState LifeState { get; set; }

    public enum TaskNotificationLifeState
    {
        Show,
        Close
    }

    public TaskNotificationLifeScope(int index, TaskNotificationLifeState lifeState)
    {
        Index = index;
        LifeState = lifeState;
    }
}
