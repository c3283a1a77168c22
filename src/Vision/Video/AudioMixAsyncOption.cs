/*
 * Completion handle for an audio mix whose progress is set through the callback given to
 * mix.AsignProgress; Done() finishes it.
 */
namespace Vision.Video
{
	public class AudioMixAsyncOption : AsyncOperation
	{
		public string Output { get; set; }
		public void Done()
		{
			this.done();
		}

		internal AudioMixAsyncOption(AudioMixer mix)
		{
			var progressCall = new System.Action<float>((progress)=> {

				this.progress = progress;
			
			});
			mix.AsignProgress(progressCall);
		}

	}
}
