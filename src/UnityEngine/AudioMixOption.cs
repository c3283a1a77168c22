/*
 * Holds the settings for one audio source in a mix, and ToString writes them as a single record of
 * pipe-separated key=value pairs ending in a semicolon.
 */
namespace UnityEngine
{
    public class AudioMixOption
    {
        public string filename
        {
            get;set;
        }

        public float start
        {
            get;set;
        }

        public float end
        {
            get;set;
        }

        public float offset
        {
            get;set;
        }

        public float duration
        {
            get;set;
        }

        public float fadein
        {
            get;set;
        }

        public float fadeout
        {
            get;set;
        }

        /// <summary>
        /// Defaults to 1, as speed does; offset, fadein and fadeout start at 0.
        /// </summary>
        public float volume
        {
            get;set;
        } = 1;

        public float speed
        {
            get;set;
        } = 1;

        public bool loop
        {
            get;set;
        }

        /// <summary>
        /// start and end are set to 0, so only filename and duration carry values.
        /// </summary>
        public AudioMixOption(string fileName, float duration)
        {
            this.filename = fileName;
            this.duration = duration;
            this.start = 0;
            this.end = 0;
        }

        internal AudioMixOption()
        {
            this.start = 0;
            this.end = 0;
            this.duration = 0;
        }

        public override string ToString()
        {
            // loop is written as -1 when true and 0 when false, and floats use the current
            // culture's format. For a.wav with duration 3 this gives
            // url=app-storage:/a.wav|start_time=0|end_time=0|offset=0|duration=3|fade_in=0|fade_out=0|volume=1|speed=1|loop=0;
            return string.Format(@"url=app-storage:/{0}|start_time={1}|end_time={2}|offset={3}|duration={4}|fade_in={5}|fade_out={6}|volume={7}|speed={8}|loop={9};"
                , filename, start, end, offset,duration, fadein, fadeout, volume, speed, loop?-1:0);
        }
    }
}
