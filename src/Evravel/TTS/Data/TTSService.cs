namespace Evravel.TTS.Data
{
    /// <summary>
    /// 服务器提供的一个语音合成服务 (供应商)。
    /// </summary>
    public class TTSService
    {
        /// <summary>
        /// 服务代码, 查询发音人列表和创建任务时用它指明服务。
        /// </summary>
        public string code;
        /// <summary>
        /// 显示给用户的名称。
        /// </summary>
        public string name;
        /// <summary>
        /// 扣费说明, 为空时不显示。
        /// </summary>
        public string deduction;
    }
}
