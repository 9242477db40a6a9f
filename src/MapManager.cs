/*
 * On start, looks through mapTarget's children for the first one whose TargetChooseMap number
 * equals the saved current map, then scrolls the attached ScrollView toward it. If no child
 * matches, the view does not move.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
    [SerializeField]
    private Transform mapTarget;
    [SerializeField]
    private Transform viewPort;
    private void Start()
    {
        //Set current position point in view port 
        int mapCurrent = DataGame.GetMapCurrent();
        Transform currentPoint = null;
        for (int i = 0; i < mapTarget.childCount; i++)
        {
            if (mapTarget.GetChild(i).GetComponent<TargetChooseMap>() && mapTarget.GetChild(i).GetComponent<TargetChooseMap>().countMap == mapCurrent)
            {
                currentPoint = mapTarget.GetChild(i);
                break;
            }
        }
        if(currentPoint)
        {
            float positionTarget = 0f;
            float positionCurrent = currentPoint.localPosition.x;
            Vector3 targetPosition = viewPort.position;
            // Negating the point's local x aims to bring it to x 0, so a point at 3.5 gives -3.5.
            // The result is then clamped to the scroll bounds and animated there.
            targetPosition.x = positionTarget - positionCurrent;
            Vector3 targetPositionBound = GetComponent<ValnoTec.ScrollView>().GetPositionInBound(targetPosition);
            GetComponent<ValnoTec.ScrollView>().MoveToPosition(targetPositionBound, 1, 0.5f);
        }
    }
}
