namespace ZALVOTRA.Updater.Update
{
    /// <summary>
    /// 状态文字回调
    /// </summary>
    public delegate void UpdateSimpleInfoDelegate(string message);

    /// <summary>
    /// 进度回调：总量与已完成量，返回百分比
    /// </summary>
    public delegate double UpdateProgressDelegate(double allLength, double readLength);

    /// <summary>
    /// One component the updater can update; UpgradeFilePath is the file the user chose for it.
    /// </summary>
    public interface IUpdater
    {
        string UpgradeFilePath { get; set; }

        bool Execute(UpdateSimpleInfoDelegate updateInfo, UpdateProgressDelegate updateProgress);
    }
}
