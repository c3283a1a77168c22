/*
 * Writes two fields of a small ConfigIni subclass to an ini file, reads them back through a second
 * instance on the same path, and checks that a path with no file leaves the field defaults
 * untouched. The subclass sets the file name, section and IniFile in its constructor, before any
 * Save or Restore.
 */
using System.IO;
using TalbevikCor;
using UnityEngine;
using Xunit;

public class ConfigIniTests
{
    private class WindowIni : ConfigIni
    {
        public float speed = 0.3f;
        public Vector2 size = new Vector2(1920, 1080);

        public WindowIni(string file)
        {
            fileName = file;
            Section = "Window";
            config = new IniFile(file);
        }

        public override void Save()
        {
            Write("speed", speed);
            Write("size", size);
        }

        public override void Restore()
        {
            // Read takes the key, the field by ref and a parse helper; a key that is not found
            // leaves the field as it was.
            Read("speed", ref speed, flbs);
            Read("size", ref size, v2bs);
        }
    }

    [Fact]
    public void SavedValuesComeBackThroughANewIniFileAndMissingKeysLeaveFieldsAlone()
    {
        // The guid folder and its Profiles subfolder don't exist yet, so Save has to create them
        // for this test to pass.
        string file = Path.Combine(Path.GetTempPath(), "talbevik-" + System.Guid.NewGuid().ToString("N"), "Profiles", "Window.ini");
        var saved = new WindowIni(file) { speed = 0.75f, size = new Vector2(1280, 720) };
        saved.Save();

        var restored = new WindowIni(file);
        restored.Restore();
        Assert.Equal(0.75f, restored.speed);
        Assert.Equal(new Vector2(1280, 720), restored.size);
        // Read with only a key returns the stored text, so the float was written as 0.75.
        Assert.Equal("0.75", restored.Read("speed"));

        var missing = new WindowIni(file + ".none");
        missing.Restore();
        Assert.Equal(0.3f, missing.speed);
        // Deletes the guid folder two levels above the file, and Profiles with it.
        Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(file)), true);
    }
}
