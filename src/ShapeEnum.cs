/*
 * Returns the shape-group map from Managed/shapes.json at once. A background task resolves every
 * listed type name and then sets ShapeIsReady.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LitJson;

public class ShapeEnum
{
    internal static bool ShapeIsReady = false;
    
    public static  Dictionary<string, List<string>> GetShapes()
    {
        var str = File.ReadAllText("Managed/shapes.json");
        var dic = JsonMapper.ToObject<Dictionary<string, List<string>>>(str);
        Task.Run(() =>
        {
            foreach (var item in dic)
            {
                foreach (var s in item.Value)
                {
                    ReflectionManager.GetType(s);
                }
            }
            ShapeIsReady = true;
        });
        return dic;
    }

}
