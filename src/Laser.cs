/*
 * Each frame, casts a ray along the start point's right axis up to maxLaserDistance. It draws a
 * two-point beam from the start point to the hit point, or to a point maxLaserDistance along the x
 * axis of endLaser's parent when nothing is hit.
 */
using UnityEngine;


public class Laser : MonoBehaviour
{

    public LineRenderer laserbeam;
    public Transform startRaycastPoint;
    public Transform endLaser;
    RaycastHit hit;
    public float maxLaserDistance;
    Ray ray;

    // Update is called once per frame
    void Update()
    {

        ray = new Ray(startRaycastPoint.position, startRaycastPoint.right);

        if (Physics.Raycast(ray, out hit, maxLaserDistance))
        {
            endLaser.transform.position = hit.point;


        }
        else
        {
            // localPosition is in endLaser's parent space, so the miss endpoint follows that
            // parent's orientation.
            endLaser.transform.localPosition = new Vector3(maxLaserDistance, 0, 0);
        }

        laserbeam.SetPosition(0, startRaycastPoint.position);
        // Reading endLaser.position after moving it keeps the drawn beam in sync with this frame's
        // result.
        laserbeam.SetPosition(1, endLaser.position);



    }
}
