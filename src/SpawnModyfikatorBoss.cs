/*
 * Must sit on the same GameObject as a Wave. For each Boss that the wave spawns, it overrides the
 * boss's speed and turning settings and appends extra movement trajectories after the boss's own.
 */
using UnityEngine;


public class SpawnModyfikatorBoss : MonoBehaviour {

    public TextAsset[] DodatkoweTrajektorieRuchu;

    public bool Skrecaj = false;

    public float Speed = 1.0f;

    public float MocSkrecania = 1.0f;

    private void Start(){
        Wave wave = this.gameObject.GetComponent<Wave>();

        if (wave != null) {
            wave.onSpawn += onSpawn;
        }
    }
    private void onSpawn(GameObject go) {

        Boss obj = go.GetComponent<Boss>();
        if (obj != null) {
            obj.Speed = this.Speed;
            obj.MocSkrecania = this.MocSkrecania;
            obj.Skrecaj = this.Skrecaj;

            TextAsset[] stareTrajektorieRuchu = obj.TrajektorieRuchu;
            // A new, longer array is built from the boss's existing entries followed by the extra
            // ones. For example, 2 existing and 3 extra give 5 entries: 0 to 1 are existing and 2
            // to 4 are the extras.
            obj.TrajektorieRuchu = new TextAsset[stareTrajektorieRuchu.Length + DodatkoweTrajektorieRuchu.Length]; 
            int pos = 0;
            for (int i = 0; i != stareTrajektorieRuchu.Length; i++) {
                obj.TrajektorieRuchu[pos++] = stareTrajektorieRuchu[i];
            }
            for (int i = 0; i != DodatkoweTrajektorieRuchu.Length; i++) {
                obj.TrajektorieRuchu[pos++] = DodatkoweTrajektorieRuchu[i];
            }
        }
    }
}
