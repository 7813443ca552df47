/*
 * Enumerates four engagement kinds, NONE through AUTOMATIC, with no behaviour defined here.
 */
using UnityEngine;

public enum IAPEngagementType
{
	NONE, 
	OVERLAY, 
	END_CARD, 
	AUTOMATIC
}
