using UnityEngine;

public class Pillar : MonoBehaviour
{
    public float broadcastRadius;
    // Start is called before the first frame update
    void Start()
    {
        // The indicator sprite is sized from the radius that Broadcaster searches around this
        // pillar.
        GetComponentInChildren<SpriteRenderer>().size = new Vector2(broadcastRadius, broadcastRadius);
    }
}
