// Stand-in for the runtime-editor asset (Battlehub.RTCommon): IRTE, the runtime editor as the scripts see it.
using UnityEngine;

namespace Battlehub.RTCommon
{
    public interface IRTE
    {
        IRuntimeSelection Selection { get; }

        RuntimeTools Tools { get; }

        IRuntimeUndo Undo { get; }

        void Duplicate(GameObject[] gameObjects);

        void Delete(GameObject[] gameObjects);
    }
}
