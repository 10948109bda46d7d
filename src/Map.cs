/*
 * Toggles physics on a map's rigidbodies around a position tween and draws editor markers for its
 * spawn points. PrepareToTween freezes each child body so the tween can move the map, and
 * DoneTween hands the bodies back to physics. Both skip any body whose name contains "Bomb", so
 * those bodies keep their physics settings throughout.
 */
using UnityEngine;
using System;

public class Map : MonoBehaviour {

    public int id;
    public int backgroundID;
    public Transform[] spawnPosition;
    public TweenPosition tweener;

    public void PrepareToTween ()
    {
        var rigs = GetComponentsInChildren<Rigidbody>();
        foreach (var rig in rigs)
        {
            if (rig.name.Contains("Bomb"))
            {
                continue;
            }

            // A kinematic body is moved by its transform instead of by the physics simulation, so
            // the tween's motion isn't fought by gravity or collisions.
            rig.isKinematic = true;
        }
    }

    public void DoneTween ()
    {
        var rigs = GetComponentsInChildren<Rigidbody>();
        foreach (var rig in rigs)
        {
            if (rig.name.Contains("Bomb"))
            {
                continue;
            }

            rig.isKinematic = false;
        }
    }

    void OnDrawGizmos ()
    {
        // At least four spawn points are needed because the next lines index 0 through 3 directly.
        if (spawnPosition.Length < 4)
        {
            return;
        }

        // Draw and spheres
        Gizmos.color = new Color32(241, 110, 108, 255);
        Gizmos.DrawWireSphere(spawnPosition[0].position, 0.5f);

        Gizmos.color = new Color32(237, 190, 40, 255);
        Gizmos.DrawWireSphere(spawnPosition[1].position, 0.5f);

        Gizmos.color = new Color32(145, 194, 98, 255);
        Gizmos.DrawWireSphere(spawnPosition[2].position, 0.5f);

        Gizmos.color = new Color32(90, 163, 204, 255);
        Gizmos.DrawWireSphere(spawnPosition[3].position, 0.5f);
    }
}
