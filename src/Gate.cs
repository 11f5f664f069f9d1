using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Slides the gate upward once moveGates is called.
/// </summary>
public class Gate : MonoBehaviour
{

    float max = 2f;

    public TeamController teams;

    bool isMoving = false;

    float count = 0;
    void Update() {
        // The gate moves 80 units per second for about two seconds, roughly 160 units. count is
        // never reset, so the gate moves only once per scene load.
        if (isMoving && count < max) {

            transform.position = new Vector2(transform.position.x, transform.position.y + 80 * Time.deltaTime);
            count += Time.deltaTime;
        }
        
    }

    public void moveGates() {
        isMoving = true;
    }

}
