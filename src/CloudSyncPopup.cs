/*
 * Popup type whose behaviour all comes from BasePopView.
 */
using UnityEngine;

public class CloudSyncPopup : BasePopView 
{

}
