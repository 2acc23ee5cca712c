/*
 * Hides TargetObj whenever a left click lands on UI with no hit whose name contains "ColorBox", so
 * clicks outside that box close it. Update handles each mouse-down, GetUIObject raycasts
 * CanvasUI's graphics at the pointer, and hasTarget carries the match from the loop to the hide
 * step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CheckUIObject : MonoBehaviour
{
     public GraphicRaycaster CanvasUI;

     public GameObject TargetObj;
     bool hasTarget;

     void Update()
     {
         if(Input.GetMouseButtonDown(0))
         {
             var uiObjects = GetUIObject(Input.mousePosition);
             foreach(var ui in uiObjects)
             {   //If mouse click on ColorBox, do nothing
                 if(ui.gameObject.name.Contains("ColorBox"))
                 {
                     hasTarget = true;
                     break;
                 }
             } 

            if(!hasTarget)
            {
                TargetObj.SetActive(false);
            }

            // Reset after every click so the next click starts unmatched; a click that hits no UI
            // at all leaves it false and hides TargetObj.
            hasTarget = false;
         }
     }
     
     public List<RaycastResult> GetUIObject(Vector2 pos)
     {
         PointerEventData ped = new PointerEventData(EventSystem.current){pressPosition = pos,position = pos};
         List<RaycastResult> results = new List<RaycastResult>();
         // Fills results with this canvas's graphics under pos; an empty list counts as a click
         // outside.
         CanvasUI.Raycast(ped, results);
         return results;
     }
}
