/*
 * Property that adds nothing beyond its "ambient hdr" type key.
 */
using UnityEngine;
using TalbevikCor;

public class GaldaNix_AmbientTriHDR : Property<int>
{
    public override string PropertyType
    {
        get
        {
            return "ambient hdr";
        }
    }
}
