/*
 * Per-level singleton that records the player's start position and the starting camera, and
 * exposes the GenerarObstaculos flag that spawners check. Resetting the level moves the player
 * back, restores the first camera and turns spawning on again.
 */
using UnityEngine;
using Unity.Cinemachine;

public class NivelIntermedioManager : MonoBehaviour
{
    public static NivelIntermedioManager Instance {get;private set;}
    private GameObject jugador;
    public bool GenerarObstaculos {get; set;}

    private Vector3 posicionInicial;

    [Header("Cambio Camara")]
    [SerializeField] private CinemachineCamera CamaraInicial; //Camara inicial
    private CinemachineCamera CamaraActual;

    private void Awake()
    {
        // Assigned in Awake so triggers and other Start methods can reach it. A later instance
        // overwrites it.
        Instance = this;
    }
    void Start()
    {
        Inicializar();
    }

    private void Inicializar()
    {
        jugador = GameObject.FindGameObjectWithTag("Player");
        posicionInicial = jugador.transform.position;
        GenerarObstaculos = true;
        CamaraActual = CamaraInicial;
    }
    public void ReiniciarNivel()
    {
        jugador.transform.position = posicionInicial;

        this.CambioCamara(CamaraInicial);
        
        GenerarObstaculos = true;
    }

    /// <summary>
    /// Swaps cameras by priority: the old camera drops to 0 and the new one rises to 1. Cinemachine
    /// then shows the new one unless another camera has a higher priority.
    /// </summary>
    public void CambioCamara(CinemachineCamera CamaraNueva)
    {
        CamaraActual.Priority = 0;
        CamaraActual = CamaraNueva;
        CamaraActual.Priority = 1;
    }
}
