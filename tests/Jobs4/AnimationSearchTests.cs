using System.Linq;
using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class AnimationSearchTests
    {
        [Fact]
        public void SearchWordsSplitOnCommasAndSpacesFindAnimationsByNameKeywordOrType()
        {
            var go = new GameObject("lister", typeof(RectTransform));
            go.SetActive(false);
            var lister = go.AddComponent<AnimationScrpits3DLister>();
            try
            {
                Jobs0Kit.Call(lister, "keywordChanged", "移动，退场");
                var filters = (string[])Jobs0Kit.Call(lister, "GetFilters");
                Assert.Equal(new[] { "移动", "退场" }, filters);
                var all = VisionAnimateScriptCenter.ListAllAnimations();
                var found = all.Where(a => (int)Jobs0Kit.Call(lister, "MatchFilters", filters, a) > 0).Select(a => a.Name);
                Assert.Equal(new[] { "直线移动", "默认退场" }, found);
                // 名称, 关键字与类别各得一分
                Assert.Equal(3, (int)Jobs0Kit.Call(lister, "MatchFilters", new[] { "退场", "" }, all.First(a => a.Name == "默认退场")));
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }
    }
}
