/*
 * Hides its own GameObject tiempoDeEsperar seconds after Start, using a coroutine that waits once
 * and then deactivates it.
 */
using System.Collections;
using UnityEngine;

public class OcultarTextoInicial : MonoBehaviour
{
    [SerializeField] private float tiempoDeEsperar = 5f;

    void Start()
    {
        StartCoroutine(DesactivarDespuesDeTiempo());
    }

    IEnumerator DesactivarDespuesDeTiempo()
    {
        yield return new WaitForSeconds(tiempoDeEsperar);
        this.gameObject.SetActive(false);
    }
}
