namespace TalbevikCor.Unity.Components
{
    /// <summary>
    /// 配置文件里的一节.
    /// </summary>
    public class ConfigSection
    {
    }
}
