using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class PathPointAgentTests
    {
        [Fact]
        public void AWaypointAgentStandsOnItsKeyIsNumberedFromOneAndTakesRaysOnlyWhileShown()
        {
            var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Object.DestroyImmediate(go.GetComponent<Collider>());
            go.AddComponent<BoxCollider>();
            var agent = go.AddComponent<w2sRoleNavPointAgent>();
            try
            {
                var key = new RoleNaviPathKey { time = 2, position = new Vector3(3, 0, 4), rotation = Quaternion.Euler(0, 90, 0) };
                Jobs0Kit.Call(agent, "SetKey", key);
                Assert.Equal(key.position, agent.transform.position);
                Assert.Equal(90f, agent.transform.eulerAngles.y, 3);
                Jobs0Kit.Call(agent, "SetIndex", 3);
                Assert.Equal("3", agent.GetIndexStringOfAgent());
                Assert.Equal(2, agent.GetIndexOfAgent());

                var hit = go.GetComponent<VisionRaycastComponent>();
                var ray = new Ray(new Vector3(3, 0, -5), Vector3.forward);
                Assert.True(hit.IntersectRay(ray, out var info));
                Assert.Equal(3.5f, info.point.z, 3);
                go.SetActive(false);
                Assert.False(hit.IntersectRay(ray, out _));
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }
    }
}
