/*
 * Fills a PvP player card with the name, realm and recent attack record from a FriendData.
 */
using UnityEngine;
using System.Text;

public class PvPUserInfo : MonoBehaviour {
	public UILabel lblUsername;
	public UILabel lblRealm;

	public UILabel lblRank;
	public UILabel lblRecent;

	public UISprite spriteRealmIcon;
	
	public void SetInfo(FriendData userData) {
		StringBuilder sBuilder = new StringBuilder();

		// The realm number counts down from the grade: grade 4 shows "5" and grade 9 shows "S",
		// while the icon uses the grade itself.
		int rank = ( 9 - userData.pvpData.grade);
		string realmText = rank.ToString();
		if(rank == 0) {
			realmText = "S";
		}


		spriteRealmIcon.spriteName = "Realm_" + userData.pvpData.grade.ToString();
		lblRealm.text = string.Format(Localization.Get("PVP_MY_REALM"), realmText);

		lblUsername.text = userData.userInfo.username;
		lblRecent.text = PvpDataManager.GetAttackRecordStr(ref userData.attackRecord, false);
	}
}
