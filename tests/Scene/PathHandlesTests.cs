/*
 * Checks RoleNavDrawer, which keeps one handle per path key, copied from the agent template and
 * named by its one-based position. Only the last handle gets the turn handle, "rotateHandle".
 * Handles are matched to keys through FindAgent and UpdateAgentMapping. Inserting a key reuses the
 * existing handles, renumbers them and keeps a single turn handle on the last one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

[Collection("UnityEngine loop")]
public class PathHandlesTests
{
    [Fact]
    public void EachWaypointGetsANumberedHandleAndOnlyTheLastCarriesTheTurnHandle()
    {
        var templates = new GameObject("templates");
        var drawerObject = new GameObject("path handles");
        try
        {
            // The templates stay inactive so the prefab components do not run on their own.
            templates.SetActive(false);
            var agent = new GameObject("agent", typeof(BoxCollider));
            agent.transform.SetParent(templates.transform);
            var turn = new GameObject("turn");
            turn.transform.SetParent(templates.transform);
            drawerObject.SetActive(false);
            var drawer = drawerObject.AddComponent<RoleNavDrawer>();
            UiKit.Set(drawer, "agentPrefab", agent.AddComponent<w2sRoleNavPointAgent>());
            UiKit.Set(drawer, "agentPrefab2", turn.AddComponent<w2sRoleNavPointAgentSelfRotate>());

            var path = new CharacterMotivate();
            for (int i = 0; i < 3; i++)
                path.Keys.Add(new RoleNaviPathKey { time = i, position = new Vector3(2 * i, 0, 0), rotation = Quaternion.identity });
            UiKit.Call(drawer, "Update", path);
            // CanClearDirty returns true once after Update and then false, so the call also clears
            // the flag.
            Assert.True(drawer.CanClearDirty());
            Assert.False(drawer.CanClearDirty());
            UiKit.Call(drawer, "UpdateAgentMapping");

            w2sRoleNavPointAgent Handle(int i) => (w2sRoleNavPointAgent)UiKit.Call(drawer, "FindAgent", path.Keys[i]);
            Assert.Equal(new[] { "1", "2", "3" }, path.Keys.Select((k, i) => Handle(i).name));
            Assert.Equal(new Vector3(4, 0, 0), Handle(2).transform.position);
            // IndexOf is one-based: the handle for key index 1 gives 2.
            Assert.Equal(2, (int)UiKit.Call(drawer, "IndexOf", Handle(1)));
            Assert.NotNull(Handle(2).transform.Find("rotateHandle"));
            // GetIw2sWorldObject is expected to return one object per key.
            Assert.Equal(3, drawer.GetIw2sWorldObject().Length);

            // a key put in front renumbers the handles it keeps, and the turn handle stays on the last
            var second = Handle(1);
            path.Keys.Insert(0, new RoleNaviPathKey { time = -1, position = new Vector3(-2, 0, 0) });
            UiKit.Call(drawer, "UpdateAgentMapping");
            Assert.Same(second, Handle(2));
            Assert.Equal("3", second.name);
            Assert.Equal("4", Handle(3).name);
            Assert.Single(drawerObject.GetComponentsInChildren<w2sRoleNavPointAgentSelfRotate>(true));
        }
        finally
        {
            Object.DestroyImmediate(drawerObject);
            Object.DestroyImmediate(templates);
        }
    }
}
