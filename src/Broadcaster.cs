/*
 * Checks whether this broadcaster reaches a transform named Satellite, either directly within its
 * radius or through a chain of Pillar objects, and reports the result to the WorldController as an
 * open or closed transmission. TryConnection collects reachable transforms tagged connection into
 * contactedBroadcasters, and CheckBroadcaster extends that list using each pillar's own radius.
 * The same list then drives the LineRenderer, which draws a line from this broadcaster through
 * every reached transform in the order they were found.
 */
using System.Collections.Generic;
using UnityEngine;

public class Broadcaster : MonoBehaviour
{
    public class broadcastReceiver
    {
        public Transform transform;
        public float distance;
    }
    public WorldController WC;
    List<broadcastReceiver> Receivers = new List<broadcastReceiver>();
    public float broadcastRadius = 3;
    private float timer = 0;
    float broadcastDelay = 0.25f;
    public List<Transform> contactedBroadcasters = new List<Transform>();
    public bool connectionPaired = false;
    // Start is called before the first frame update
    void Start()
    {
        GetComponentInChildren<SpriteRenderer>().size = new Vector2(broadcastRadius, broadcastRadius);
    }

    // Update is called once per frame
    void Update()
    {
        // timer is never reset, so after the first 0.25 s the check runs on every frame.
        timer += Time.deltaTime;
        if (timer > broadcastDelay)
        {
            connectionPaired = TryConnection(transform, broadcastRadius);
            if (connectionPaired)
            {
                WC.OpenTransmission(transform);
                List<Vector3> lineCoords = new List<Vector3>();
                lineCoords.Add(transform.position);
                foreach (Transform broadcaster in contactedBroadcasters)
                {
                    lineCoords.Add(broadcaster.position);
                }
                GetComponent<LineRenderer>().positionCount = lineCoords.Count;
                GetComponent<LineRenderer>().SetPositions(lineCoords.ToArray());
            }
            else
            {
                WC.CloseTransmission(transform);
                GetComponent<LineRenderer>().positionCount = 0;
            }
        }
    }
    public bool TryConnection(Transform broadcaster, float broadcastRadius)
    {
        // The list is rebuilt on each call, so it and the drawn line reflect only this frame's
        // reach.
        contactedBroadcasters = new List<Transform>();
        Collider2D[] results = Physics2D.OverlapCircleAll(broadcaster.position, broadcastRadius);
        foreach (Collider2D item in results)
        {
            if (item.transform.tag == "connection")
            {
                if (item.transform != transform)
                {
                    if (!contactedBroadcasters.Contains(item.transform))
                    {
                        contactedBroadcasters.Add(item.transform);
                    }
                }

            }

        }
        // Count is read on each pass, so transforms that CheckBroadcaster appends are visited too.
        // The search spreads from pillar to pillar until a Satellite is found or no new transform
        // is added.
        for (int i = 0; i < contactedBroadcasters.Count; i++)
        {
            if (contactedBroadcasters[i].name == "Satellite")
            {
                Debug.Log("Satellite found");
                return true;
            }
            else if (contactedBroadcasters[i].GetComponent<Pillar>())
            {
                // Each pillar is probed with its own broadcastRadius, not with this broadcaster's
                // radius.
                if (CheckBroadcaster(contactedBroadcasters[i], contactedBroadcasters[i].GetComponent<Pillar>().broadcastRadius))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public bool CheckBroadcaster(Transform broadcaster, float broadcastRadius)
    {
        Collider2D[] results = Physics2D.OverlapCircleAll(broadcaster.position, broadcastRadius);
        foreach (Collider2D item in results)
        {
            if (item.transform.tag == "connection")
            {
                if (item.transform != transform)
                {
                    // The Satellite is appended without the duplicate check and ends the search at
                    // once, which makes it the last point of the drawn line.
                    if (item.transform.name == "Satellite")
                    {
                        contactedBroadcasters.Add(item.transform);
                        return true;
                    }
                    if (!contactedBroadcasters.Contains(item.transform))
                    {
                        contactedBroadcasters.Add(item.transform);
                    }

                }

            }

        }


        return false;

    }
}
