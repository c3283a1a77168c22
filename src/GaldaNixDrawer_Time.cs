/// <summary>
/// Plain class with no fields, methods or base type beyond object.
/// </summary>
public class GaldaNixDrawer_Time
{   }
