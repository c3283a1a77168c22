using System.Collections.Generic;

namespace TalbevikCor.Unity.Components
{
    /// <summary>
    /// 按名字取配置文件; 第一次取时建立, 之后总是同一个.
    /// </summary>
    public class Config
    {
        readonly Dictionary<string, ConfigFile> m_Files = new Dictionary<string, ConfigFile>();

        public ConfigFile this[string name]
        {
            get
            {
                ConfigFile file;
                if (!m_Files.TryGetValue(name, out file))
                {
                    file = new ConfigFile();
                    m_Files[name] = file;
                }
                return file;
            }
        }
    }
}
