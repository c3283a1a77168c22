/*
 * A pooled list entry for one particle asset. SetParticle stores the asset and uses its display
 * name for both the label and the object name, and a button click routes to AddIntoScene.
 * PreviewInScene plays the asset's first child particle system through a particle player, which it
 * finds in the scene or creates if none exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesPanelParticleClip : MonoBehaviour, IRecyclable
{
    public Text txt;
    public ResourceContentParticle Reference
    { get; private set; }
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(OnPointerClick);
    }
    public void OnPointerClick() { AddIntoScene(); }

    private void AddIntoScene()
    {
    }

    void PreviewInScene()
    {
        var player = FindObjectOfType<PlayerParticle>();
        if (player == null)
        {
            player = new GameObject("[particle player]").AddComponent<PlayerParticle>();
        }
        var ps = Reference.GetPrefab().GetComponentInChildren<ParticleSystem>();
        ps.transform.position = Vector3.zero;
        player.PlayOneShot(ps);
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void SetParticle(ResourceContentParticle ps)
    {
        Reference = ps;
        name = txt.text = ps.DisplayName;
    }
}
