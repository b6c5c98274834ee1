/*
 * Advertisement state that Json.NET serializes by its fields. SpendTime lowers the remaining
 * period time, which can go below zero.
 */
using Newtonsoft.Json;

namespace GalraLio.MyGym.Core.Advertisements
{
	[JsonObject( MemberSerialization.Fields )]
	public class AdvertisementsData
	{
		//data
		public float curPeriodTimeLeft = 0.0f;
	    public int videoWatchedCount = 0;


		//helpers
		public void SpendTime( float seconds )
		{
			curPeriodTimeLeft -= seconds;
		}
	}
}
