using UnityEngine;

public class PrisonerInfo : ZDataBase {
	public bool isSelect;
	// 생포병 데이타가 타워 byte 데이타와 공유하기 때문에 기존의 군용을 그대로 사용하면 데이타 불일치 문제가 발생한다.
	public bool isTowerSelect;

	public eWORLD worldType;
	public eENEMY enemyType;
	public int level;

	public SquadInfo squad;

	public PrisonerInfo() {
		worldType = eWORLD.NORMAL;
		// MAX stands for "no enemy" in a default record.
		enemyType = eENEMY.MAX;
		level = 0;
	}

	public PrisonerInfo(eWORLD worldType_, eENEMY enemyType_, int level_) {
		worldType = worldType_;
		enemyType = enemyType_;
		level = level_;
	}
}
