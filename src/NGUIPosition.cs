/*
 * Projects world points onto an NGUI widget's plane along rays from the main camera and returns
 * them in the widget parent's local space. The other two methods build on it to place a widget
 * over an object or to find the mouse position on a widget.
 */
using UnityEngine;

public class NGUIPosition
{
    public static Vector3 WorldCoordinatesToNGUICoordinates(GameObject nguiObjectToReposition, Vector3 gameObjectPosition)
    {
        // Plane through the widget, facing its forward axis, so results keep the widget's depth.
        Plane auxPlane = new Plane(nguiObjectToReposition.transform.forward, nguiObjectToReposition.transform.position);
        Ray auxRay = new Ray(Camera.main.transform.position, (gameObjectPosition - Camera.main.transform.position).normalized);
        
        float auxFloat = 0;
        // Gives the distance along the ray; for a ray parallel to the plane it is 0, which yields
        // the camera's own position.
        auxPlane.Raycast(auxRay, out auxFloat);
        
        Vector3 result = auxRay.GetPoint(auxFloat);
        // Parent space, because callers assign the result to localPosition; the widget must have a
        // parent.
        result = nguiObjectToReposition.transform.parent.InverseTransformPoint(result);       
        
        return result;
    }
    
    public static void RepositionNGUIWidgetOverGameObject(GameObject nguiObjectToReposition, GameObject gameObject)
    {
        nguiObjectToReposition.transform.localPosition = WorldCoordinatesToNGUICoordinates(nguiObjectToReposition, gameObject.transform.position);       
    }
    
    public static Vector3 GetMousePositionOnNGUIObject(GameObject nguiObject)
    {
        Vector3 mousePos = Input.mousePosition;
        // Depth of the widget along the camera's view, so the unprojected mouse point starts at
        // that depth.
        mousePos.z = Vector3.Dot(nguiObject.transform.position - Camera.main.transform.position, Camera.main.transform.forward);        
        return WorldCoordinatesToNGUICoordinates(nguiObject, Camera.main.ScreenToWorldPoint(mousePos));
    }
}
