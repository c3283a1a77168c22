/*
 * Base component for drawing a path: subclasses supply Show, Hide, SetDirty and OnDeleteLastKey,
 * while the base exposes the keys of the attached CharacterMotivate and tracks visibility.
 */
using UnityEngine;

namespace Vision.MovieDirector.Role.AI
{
    public abstract class RoleNaviPathRenderer : MonoBehaviour
    {

        public abstract void Hide();
        public abstract void Show();
        public abstract void SetDirty();
        public abstract void OnDeleteLastKey();

        public CharacterMotivate Path { get; set; }

        public RoleNaviPathKey this[int index] => Path.Keys[index];

        public int KeyCount => Path.Keys.Count;

        public CharacterBehaviour Role { get; internal set; }

        public bool isShown { get; private set; }

        public void AddKey(Transform flag)
        {
        }

        public void SetVislble(bool value)
        {
            // A request for the current state is ignored; otherwise the current state decides
            // whether Hide or Show runs, and only then is isShown updated.
            if (value == isShown)
            {
                return;
            }
            if (isShown)
            {
                Hide();
            }
            else
            {
                Show();
            }
            isShown = value;
        }
    }

}
