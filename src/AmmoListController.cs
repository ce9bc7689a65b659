/*
 * Builds one Ammo per prefab on first use, ticks every Ammo's cooldown each frame and tracks the
 * selected one. Select, Start and Update each initialize lazily, so Select works even before Start
 * runs.
 */
using UnityEngine;

public class AmmoListController : MonoBehaviour
{
    public GameObject[] ammos;
    public uint[] cooldowns;

    private Ammo[] ammoList;

    public int defaultSelection;
    private Ammo _selected;
    public Ammo selected {
        get { return _selected; }
    }

    public void Select(int index) {
        if (ammoList == null) InitAmmoList();
        // Out-of-range indices fall back to the first ammo instead of throwing.
        if (index < 0 || index >= ammoList.Length) index = 0;
        _selected = ammoList[index];
    }

    public Ammo Get(int index) {
        return ammoList[index];
    }

    // Start is called before the first frame update
    void Start()
    {
        if (ammoList == null) InitAmmoList();
    }

    void InitAmmoList() {
        ammoList = new Ammo[ammos.Length];
        for (int i = 0; i < ammos.Length; i++) {
            ammoList[i] = new Ammo();
            ammoList[i].prefab = ammos[i];
            ammoList[i].stackSize = 16;
            // Missing cooldown entries default to one second; e.g. three prefabs with cooldowns
            // {2} get 2, 1 and 1.
            ammoList[i].defaultCooldown = (i < cooldowns.Length) ? cooldowns[i] : 1;
        }
        if (ammoList.Length > 0 && _selected == null) {
            _selected = ammoList[defaultSelection];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (ammoList == null) InitAmmoList();
        foreach (Ammo ammo in ammoList) {
            ammo.Update();
        }
    }
}
