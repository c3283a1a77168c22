/*
 * Specializes Property for TimeSpan values, reporting the type name "timespan".
 */
using System;

public class GaldaNix_Time : Property<TimeSpan>
{
    public override string PropertyType => "timespan";
}
