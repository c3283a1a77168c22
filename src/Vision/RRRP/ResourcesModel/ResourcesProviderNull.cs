/*
 * Gives providers empty results by default: every typed getter is virtual and returns a new empty
 * array, so a subclass overrides only the categories it supplies. Subclasses must implement both
 * Get overloads.
 */
namespace Vision.RRRP.ResourcesModel
{
    abstract class ResourcesProviderNull : ResourcesProvider
    {
        public abstract T[] Get<T>() where T : ResourceContent;

        public abstract ResourceContent[] Get(System.Type t);

        /// <summary>
        /// A new array is created on each call, so callers may keep or change it without affecting
        /// later results.
        /// </summary>
        public virtual ResourceContentObject[] Get3DObjects()
        {
            return new ResourceContentObject[0];
        }

        public virtual ResourceContentAudio[] GetAudios()
        {
            return new ResourceContentAudio[0];
        }

        public virtual ResourceContentCharacter[] GetCharacters()
        {
            return new ResourceContentCharacter[0];
        }

        public virtual ResourceContentFontPreset[] GetFontPresets()
        {
            return new ResourceContentFontPreset[0];
        }

        public virtual ResourceContentParticle[] GetParticles()
        {
            return new ResourceContentParticle[0];
        }

        public virtual ResourceContentScene[] GetScenes()
        {
            return new ResourceContentScene[0];
        }

        public virtual ResourceContentSubtitle[] GetSubtitles()
        {
            return new ResourceContentSubtitle[0];
        }

        public virtual ResourceContentText[] GetTexts()
        {
            return new ResourceContentText[0];
        }
    }
}
