using System.Collections.Generic;

namespace TalbevikCor.Unity.Components
{
    /// <summary>
    /// 一个配置文件: 按名字取节; 第一次取时建立, 之后总是同一个.
    /// </summary>
    public class ConfigFile
    {
        readonly Dictionary<string, ConfigSection> m_Sections = new Dictionary<string, ConfigSection>();

        public ConfigSection this[string name]
        {
            get
            {
                ConfigSection section;
                if (!m_Sections.TryGetValue(name, out section))
                {
                    section = new ConfigSection();
                    m_Sections[name] = section;
                }
                return section;
            }
        }
    }
}
