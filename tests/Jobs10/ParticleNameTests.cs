using System.Collections.Generic;
using TalbevikCor.Tools;
using Xunit;

namespace Jobs10
{
    [Collection("UnityEngine loop")]
    public class ParticleNameTests
    {
        [Fact]
        public void AnEffectFileIsListedByItsTranslatedWordsWithoutPrefixOrDigits()
        {
            EditorAssets.Put();
            var data = UnityEngine.Resources.Load("Data/Data");
            var before = UiKit.Get(data, "Chinese");
            try
            {
                UiKit.Set(data, "Chinese", new List<WordsTranslate> { new WordsTranslate { Key = "fire", Words = "火焰" }, new WordsTranslate { Key = "ball", Words = "球" } });
                var effect = new ResourceContentParticleLocalBundle("/effects/fx_fire_ball02.unity3d");
                Assert.Equal("火焰 球", effect.DisplayName);
                Assert.Equal("/effects/fx_fire_ball02.unity3d", effect.Source);
                Assert.Equal("smoke", new ResourceContentParticleLocalBundle("smoke_3.unity3d").DisplayName);
            }
            finally { UiKit.Set(data, "Chinese", before); }
        }
    }
}
