namespace Vision.Manager.Compile
{
    /// <summary>
    /// 把作品导出为可执行文件的导出器.
    /// </summary>
    public interface IOutputExe
    {
        /// <summary>
        /// 异步导出, 进度与结果经 process 报告.
        /// </summary>
        void AsyncOutputExe(VisionCompileProcessEvent process);

        /// <summary>
        /// 同步导出到 exeName; 失败时返回 false, error 为原因.
        /// </summary>
        bool OutputExe(string exeName, out string error);
    }
}
