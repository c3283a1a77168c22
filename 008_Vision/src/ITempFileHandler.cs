/// <summary>
/// 临时文件的处理流, Handler 是它注册的扩展名 (如 "img", "u3d").
/// </summary>
public interface ITempFileHandler
{
    string Handler { get; }
    void Handle(string name, TempItem temp);
}
