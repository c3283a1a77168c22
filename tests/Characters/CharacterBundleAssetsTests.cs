/*
 * Feeds a character's bundle assets one at a time to the handler that VisionCharacterFactory.Util
 * picks for each asset. A "Config" text asset fills the emotions, a "features" text sets the
 * advance flags and the feature list, and a texture named "Thumbnail" becomes the thumbnail.
 * Loaded is a bare content character that holds only a data object for the handlers to fill.
 */
using UnityEngine;
using v3dCharacter.Character;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterBundleAssetsTests
{
    // the parts of a character that the bundle's assets fill in, as ResourceContentCharacterRawFile holds them
    class Loaded : ResourceContentCharacter
    {
        /// <summary>
        /// A single data object lives for the whole test, so what each handler writes builds up
        /// across the calls.
        /// </summary>
        readonly VisionCharacter data = new VisionCharacter();
        public override CharacterObject Character => null;
        public override VisionCharacter CharacterData => data;
        public override ContentSource Source => null;
    }

    /// <summary>
    /// The null-conditional skips an asset for which no handler is found, as the Material below
    /// shows.
    /// </summary>
    static void Load(Object asset, ResourceContentCharacter character) =>
        VisionCharacterFactory.Util.GetHandler(asset)?.Handle(asset, character);

    [Fact]
    public void ACharactersBundleAssetsFillItsEmotionsFeaturesAndThumbnailByName()
    {
        var character = new Loaded();
        Load(new TextAsset("{\"Emotions\":[{\"name\":\"smile\",\"displayName\":\"Smile\"}]}") { name = "Config" }, character);
        Load(new TextAsset("[\"blink\",\"mouthshape\"]") { name = "features" }, character);
        var thumb = new Texture2D(2, 2) { name = "Thumbnail" };
        Load(thumb, character);

        Assert.Equal("Smile", Assert.Single(character.CharacterData.Emotions).displayName);
        // "blink" sets advance_Blink and "mouthshape" sets advance_Speaking.
        Assert.True(character.CharacterData.advance_Blink);
        Assert.True(character.CharacterData.advance_Speaking);
        Assert.Same(thumb, character.thumbnail);

        // a features file that does not parse keeps the features read before
        Load(new TextAsset("not json") { name = "FEATURES" }, character);
        Assert.Equal(new[] { "blink", "mouthshape" }, character.CharacterData.Features);
        // A Material gets no handler, so GetHandler returns null for it.
        Assert.Null(VisionCharacterFactory.Util.GetHandler(new Material((Shader)null)));
    }
}
