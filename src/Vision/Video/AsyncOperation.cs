/*
 * Yield instruction for long-running work: while a coroutine yields it, each poll of keepWaiting
 * runs update() and keeps waiting until done() sets isDone, sets progress to 1 and raises
 * completed.
 */
using System;
using UnityEngine;

namespace Vision.Video
{
	public abstract class AsyncOperation : CustomYieldInstruction
	{
		public bool isDone { get; protected set; }

		public event Action completed;

		public float progress { get; protected set; }

		public override bool keepWaiting
		{
			get
			{
				update();
				return !this.isDone;
			}
		}

		protected virtual void update()
		{
		}

		protected void done()
		{
			progress = 1f;
			isDone = true;
			if (completed != null)
			{
				this.completed();
			}
		}
	}
}
