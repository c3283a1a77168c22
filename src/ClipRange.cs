/*
 * Abstract time span on a timeline, with start and end times, owner ids and overlap tests used to
 * find clips at or around a time. PointIn treats both bounds as open, so ranges that only touch at
 * an edge do not cross.
 */
using System;

public abstract class ClipRange
{
	public int version;
	public int TimelineID;
	public int ObjectID;
	public int editorAuth;

	/// <summary>
	/// time
	/// </summary>
	public virtual float start { get; set; }
	/// <summary>
	/// time
	/// </summary>
	public virtual float end { get; set; }

	protected ClipRange()
	{
		ObjectID = (int)((DateTime.Now.Ticks) % int.MaxValue);//a unique number
	}
	public override string ToString()
	{
		return string.Format("({0},{1}), {2}@{3}", start.ToString("F"), end.ToString("F"), TimelineID, ObjectID);
	}

	public bool Cross(float t1, float t2)
	{
		if (PointIn(t1) || PointIn(t2)) return true;
		if (pointIn(t1, t2, start) || (pointIn(t1, t2, end))) return true;
		// Equal ranges need this case: with open bounds, (1,2) against (1,2) passes none of the
		// endpoint tests above.
		if (t1 == start && t2 == end) return true;

		return false;
	}

	public bool Cross(ClipRange other)
	{
		if (PointIn(other.start) || PointIn(other.end)) return true;

		if(other.PointIn(start) || other.PointIn(end)) return true;
		if (start == other.start && end == other.end) return true;

		return false;
	}

	public bool PointIn(float time)
	{
		return pointIn(start, end, time);
	}

	private bool pointIn(float start, float end, float time)
	{
		return time > start && time < end;
	}
}
