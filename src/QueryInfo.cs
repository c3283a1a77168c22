/// <summary>
/// 素材列表的查询条件: 第 page 页 (从 1 开始), 每页 pagesize 个; keyword 按名称搜索, contain 按包含的文字搜索.
/// </summary>
public class QueryInfo
{
    public int page;
    public int pagesize;
    public CategoryInfo category;
    public string keyword;
    public string contain;
}
