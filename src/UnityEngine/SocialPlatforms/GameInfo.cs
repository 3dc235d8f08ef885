using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace UnityEngine.SocialPlatforms
{
/// <summary>
/// Alpha, achievements state
/// </summary>	
internal enum GPGACState
	{
		State_Unlocked = 0,
		State_Revealed = 1,
		State_Hidden = 2
	}
	;
	
/// <summary>
/// Alpha, achievements type
/// </summary>
internal enum GPGACType
	{
		Type_Standard = 0,
		Type_Incremental = 1
	}
	;
	
}
