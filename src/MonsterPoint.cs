/*
 * Loads the monster prefab once, then spawns a copy at this object's position immediately and
 * every five seconds after.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterPoint : MonoBehaviour {
    private GameObject m_Monster;
    private List<GameObject> m_MonsterList;
	// Use this for initialization
	void Start () {
        //生成怪物
        this.m_Monster = Resources.Load("Prefab/Monster") as GameObject;
        this.m_MonsterList = new List<GameObject>();
        // Invoked by name, so renaming CreateMonster stops spawning without a compile error.
        base.InvokeRepeating("CreateMonster", 0.0f, 5.0f);
	}

    private void CreateMonster() {
        var m_MonsterObj = Instantiate<GameObject>(this.m_Monster);
        m_MonsterObj.transform.position = this.transform.position;
    }
}
