using System.Linq;
using System.Reflection;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class PathPreviewLineTests
    {
        static CharacterMotivate Path(params float[] timeAndX)
        {
            var path = new CharacterMotivate();
            for (int i = 0; i < timeAndX.Length; i += 2)
                path.Keys.Add(new RoleNaviPathKey { time = timeAndX[i], position = new Vector3(timeAndX[i + 1], 0, 0) });
            return path;
        }

        [Fact]
        public void APathIsDrawnThroughItsKeysInTimeOrderWithAMarkerOnEachButNotForTwoPoints()
        {
            var setting = Vision.MovieDirector.Editor.Setting;
            Vision.MovieDirector.Editor.Setting = new EditorSetting { PathPreviewAgentVisible = true };
            var role = new GameObject("role");
            var character = role.AddComponent<CharacterBehaviour>();
            var moves = role.AddComponent<CharacterTransformBehaviour>();
            moves.Init(character);
            typeof(CharacterBehaviour).GetField("transCtrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(character, moves);
            var preview = new GameObject("path preview").AddComponent<PathPreviewInstance>();
            var line = preview.gameObject.AddComponent<LineRenderer>();
            UiKit.Set(preview, "line", line);
            var marker = new GameObject("marker").AddComponent<RecycleableGameObject>();
            marker.transform.SetParent(preview.transform);
            var ds = typeof(PathPreviewInstance).GetField("ds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(preview);
            ds.GetType().GetField("prefab").SetValue(ds, marker);
            RecycleableGameObject[] Markers() => preview.GetComponentsInChildren<RecycleableGameObject>().Where(m => m != marker).ToArray();
            try
            {
                var first = Path(2, 4, 1, 2);
                moves.GetList().Add(first);
                moves.GetList().Add(Path(5, 10));
                Jobs0Kit.Call(preview, "SetRefer", character);
                Jobs0Kit.Call(preview, "Refresh");
                Assert.Equal(new[] { 2f, 4f, 10f }, Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i).x));
                Assert.Equal(1f, first.Keys[0].time);
                Assert.Equal(new[] { 2f, 4f, 10f }, Markers().Select(m => m.transform.position.x).OrderBy(x => x));
                moves.GetList().RemoveAt(1);
                Jobs0Kit.Call(preview, "Refresh");
                Assert.Equal(0, line.positionCount);
                Assert.Empty(Markers());
            }
            finally
            {
                Vision.MovieDirector.Editor.Setting = setting;
                Object.DestroyImmediate(preview.gameObject);
                Object.DestroyImmediate(role);
            }
        }
    }
}
