using System.Text;

namespace TalbevikCor.Security
{
    /// <summary>
    /// RC4 流密码. 加密与解密是同一运算; 每次调用都从密钥重新生成密钥流.
    /// 字符串按 UTF-8 编码.
    /// </summary>
    public class RC4
    {
        readonly byte[] m_Key;

        public RC4(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new System.ArgumentException("RC4 key must not be empty.", "key");
            }
            m_Key = Encoding.UTF8.GetBytes(key);
        }

        public string Decrypt(byte[] data)
        {
            return Encoding.UTF8.GetString(Apply(data));
        }

        byte[] Apply(byte[] data)
        {
            // 密钥调度 (KSA)
            byte[] s = new byte[256];
            for (int i = 0; i < 256; i++)
            {
                s[i] = (byte)i;
            }
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + m_Key[i % m_Key.Length]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
            }
            // 伪随机生成 (PRGA), 与数据异或
            byte[] output = new byte[data.Length];
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 0xFF;
                j = (j + s[i]) & 0xFF;
                byte t = s[i]; s[i] = s[j]; s[j] = t;
                output[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 0xFF]);
            }
            return output;
        }
    }
}
