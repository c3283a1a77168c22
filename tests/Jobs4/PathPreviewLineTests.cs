using System;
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
        static CharacterMotivate Path(params (float time, float x)[] keys)
        {
            var path = new CharacterMotivate();
            foreach (var k in keys) path.Keys.Add(new RoleNaviPathKey { time = k.time, position = new Vector3(k.x, 0, 0) });
            return path;
        }

        [Fact]
        public void APathIsDrawnThroughItsKeysInTimeOrderWithAMarkerOnEachAndNotDrawnForTwoPoints()
        {
            var setting = Vision.MovieDirector.Editor.Setting;
            Vision.MovieDirector.Editor.Setting = new EditorSetting { PathPreviewAgentVisible = true, PathPreviewAgentIndexVisible = false };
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
            var dsField = typeof(PathPreviewInstance).GetField("ds", BindingFlags.Instance | BindingFlags.NonPublic);
            dsField.FieldType.GetField("prefab").SetValue(dsField.GetValue(preview), marker);
            try
            {
                var first = Path((2, 4), (1, 2));
                moves.GetList().Add(first);
                moves.GetList().Add(Path((5, 10)));
                Jobs0Kit.Call(preview, "SetRefer", character);
                Jobs0Kit.Call(preview, "Refresh");
                Assert.Equal(3, line.positionCount);
                Assert.Equal(new[] { 2f, 4f, 10f }, Enumerable.Range(0, 3).Select(i => line.GetPosition(i).x));
                Assert.Equal(1f, first.Keys[0].time);
                var shown = preview.GetComponentsInChildren<RecycleableGameObject>().Where(m => m != marker).ToArray();
                Assert.Equal(3, shown.Length);
                Assert.Equal(new[] { 2f, 4f, 10f }, shown.Select(m => m.transform.position.x).OrderBy(x => x));

                moves.GetList().RemoveAt(1);
                Jobs0Kit.Call(preview, "Refresh");
                Assert.Equal(0, line.positionCount);
                Assert.Equal(new[] { marker }, preview.GetComponentsInChildren<RecycleableGameObject>());
            }
            finally
            {
                Vision.MovieDirector.Editor.Setting = setting;
                UnityEngine.Object.DestroyImmediate(preview.gameObject);
                UnityEngine.Object.DestroyImmediate(role);
            }
        }
    }
}
