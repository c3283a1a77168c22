using UnityEngine;
using Xunit;

public partial class StartTests
{
    public partial class StartProbe
    {
        // a click on the resource area's tab of that key
        protected void Tab(string key)
        {
            Click(GameObject.Find("[Resources]/tabs/" + key).transform);
            Frames(1);
        }
    }
}
