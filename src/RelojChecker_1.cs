/*
 * Syncs the two clock zones with the manija_usada_0 variable. When it is set, the wound clock zone
 * is enabled and shown, the unwound one is hidden and disabled, and the clock cinematic restarts;
 * otherwise the reverse states are applied with no restart. The callback runs after either branch.
 */
using UnityEngine;

public class RelojChecker_1 : MonoBehaviour
{
    public RelojCinematicas mRelojCinematicas;

    public void CheckClock(MessageInfo.MessageParameters parameters)
    {
        if (GameData.IsSetVariable("manija_usada_0"))  
        {
            IZonesManager.SetZoneStatus("relojconcuerda", true);
            IZonesManager.SetZoneVisibility("relojconcuerda", true);                              

            IZonesManager.SetZoneStatus("relojsincuerda", false);
            IZonesManager.SetZoneVisibility("relojsincuerda", false);
            mRelojCinematicas.RestartClock();                                                                
        }
        else
        {                                                                                                   
            IZonesManager.SetZoneStatus("relojsincuerda", true);
            IZonesManager.SetZoneVisibility("relojsincuerda", true);                                        

            IZonesManager.SetZoneStatus("relojconcuerda", false);
            IZonesManager.SetZoneVisibility("relojconcuerda", false);                                      
        }        
        parameters.mCallback();
    }
} 
