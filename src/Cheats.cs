/*
 * Unity component whose OnGUI, Start and Update callbacks all do nothing.
 */
using UnityEngine;

public class Cheats : MonoBehaviour {

    public void OnGUI() {
    }

    void Start() {
    }

    void Update() {
    }
}
