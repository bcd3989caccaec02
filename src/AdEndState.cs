namespace Alvezo.Advertisements
{
    // 广告退出状态
    public enum AdEndState
    {
        // 广告播放失败
        ERROR = 0,

        // 观看奖励广告时退出
        SKIPPED = 1,

        // 广告观看完毕后退出
        COMPLETED = 2
    }
}
