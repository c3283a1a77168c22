/*
 * Panel type for particles whose private listContents calls Resource.repo.GetParticles() and
 * discards the result.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;

public class ResPanel_Particles : ResourcesPanelBasic
{

    private void listContents()
    {

        Resource.repo.GetParticles();
    }
}
