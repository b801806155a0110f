/*
 * Disables the assigned UI graphic on the first Update. Because the computed state is always
 * false, it never writes the graphic again after that.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowIfNotFullVersion : MonoBehaviour
{
     public Graphic uiElement;

     bool prevEnabled;
     bool first = true;

     void Update()
     {
          bool enabled = false;
          if (prevEnabled != enabled || first)
          {
               if(uiElement != null)
               {
                    uiElement.enabled = enabled;
               }

               prevEnabled = enabled;
          }

          first = false;
     }
}
