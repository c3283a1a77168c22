using System;

namespace TalbevikCor.Tools
{
    /// <summary>
    /// 一条译文: 原文 Key 对应的显示文字 Words.
    /// </summary>
    [Serializable]
    public class WordsTranslate
    {
        public string Key;
        public string Words;
    }
}
