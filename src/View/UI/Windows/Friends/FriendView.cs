/*
 * Declares an empty Unity MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows.Friends
{
	public class FriendView : MonoBehaviour
	{
	}
}
