using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Scores a mouse-drawn trace against the child points of a reference container and unlocks the
/// temple door when the score reaches the threshold.
/// </summary>
public class DrawLineMap : MonoBehaviour
{
    [Header("1. Referencia a los Puntos del Mono")]
    public Transform contenedorPuntosReferencia; // Objeto padre que tiene todos los Point_1, Point_2, etc.

    [Header("2. Configuración del Dibujo")]
    public GameObject linePrefab;         // Prefab con el componente LineRenderer
    public float radioTolerancia = 0.25f; // Distancia máxima permitida entre un punto dibujado y uno de referencia
    [Tooltip("Porcentaje mínimo de precisión para ganar (ej. 70%)")]
    public float precisionParaVictoria = 70.0f;
    private LineRenderer lineaActual;
    private List<Vector2> puntosReferencia = new List<Vector2>();
    private List<Vector2> todosLosPuntosDibujados = new List<Vector2>();
    public float distanciaMinimaEntrePuntos = 0.1f; // Para no saturar de puntos la línea

    [Header("3. Contenedor de Trazos Dibujados")]
    public Transform contenedorTrazos;

    [Header("4. Puerta del Templo a Desbloquear")]
    [Tooltip("Arrastra aquí el objeto que tiene el script EntradaTemploInteractable para que se desbloquee al ganar")]
    public EntradaTemploInteractable puertaTemplo;
    private float tiempoRestante;
    private bool juegoTerminado = false;
    public GameObject[] gobjectsToDeactivateWin;
    public GameObject[] gobjectsToDeactivateLose;

    void Start()
    {
        CargarPuntosDeReferencia();
    }

    void OnEnable()
    {
        CargarPuntosDeReferencia();
    }

    void Update()
    {
        if (juegoTerminado) return;

        // Cuenta regresiva
        if (tiempoRestante > 0)
        {
            // Clamped at zero so the countdown never goes negative.
            tiempoRestante -= Time.deltaTime;
            if (tiempoRestante <= 0) tiempoRestante = 0;
        }

        // Capturar el puntero usando el Input System
        if (Mouse.current == null) return;

        if (Mouse.current.leftButton.wasPressedThisFrame)
        {
            EmpezarNuevoTrazo();
        }
        
        // lineaActual is null after a release or a reset, so holding the button without a fresh
        // press adds nothing.
        if (Mouse.current.leftButton.isPressed && lineaActual != null)
        {
            ActualizarTrazoActual();
        }

        if (Mouse.current.leftButton.wasReleasedThisFrame)
        {
            lineaActual = null; // Termina el trazo actual
            // Every release scores all strokes drawn so far, not just the last one, and ends the
            // game either way until ResetearTrazos is called.
            CalcularYVerificarVictoria();
        }
    }

    void CargarPuntosDeReferencia()
    {
        puntosReferencia.Clear();
        foreach (Transform punto in contenedorPuntosReferencia)
        {
            // Points are stored relative to the main camera, the same frame used for drawn points,
            // so moving the camera does not shift the comparison.
            puntosReferencia.Add(punto.position-Camera.main.transform.position);
        }
    }

    void EmpezarNuevoTrazo()
    {
        GameObject nuevaLinea = Instantiate(linePrefab);
        
        // Opcional: Si quieres que el trazo se dibuje en la cámara de la interfaz (UI):
        if (contenedorTrazos != null) 
        {
            nuevaLinea.transform.SetParent(contenedorTrazos);
        }
        
        lineaActual = nuevaLinea.GetComponent<LineRenderer>();
        lineaActual.positionCount = 0;
        
        // The press point is added at once, so a click with no drag still leaves one point to
        // score.
        AgregarPuntoATrazo(ObtenerPosicionMouseMundo());
    }

    void ActualizarTrazoActual()
    {
        Vector2 posMouse = ObtenerPosicionMouseMundo();

        // Solo agregar punto si se ha movido lo suficiente (mejora rendimiento y suavidad)
        if (todosLosPuntosDibujados.Count > 0 &&
            Vector2.Distance(todosLosPuntosDibujados[todosLosPuntosDibujados.Count - 1], posMouse - (Vector2)Camera.main.transform.position) >
            distanciaMinimaEntrePuntos)
        {
            AgregarPuntoATrazo(posMouse);
        }
        else if (todosLosPuntosDibujados.Count<=0)
        {
            AgregarPuntoATrazo(posMouse);
        }
    }

    void AgregarPuntoATrazo(Vector2 punto)
    {
        lineaActual.positionCount++;
        // Z is taken from contenedorTrazos, so that field must be assigned even though
        // EmpezarNuevoTrazo checks it for null.
        lineaActual.SetPosition(lineaActual.positionCount - 1, new Vector3(punto.x, punto.y, contenedorTrazos.position.z));
        // The stored point is read back from the line and made camera-relative, matching
        // CargarPuntosDeReferencia.
        todosLosPuntosDibujados.Add(lineaActual.GetPosition(lineaActual.positionCount-1)-Camera.main.transform.position);
    }

    Vector2 ObtenerPosicionMouseMundo()
    {
        Vector2 posicionPantalla = Mouse.current.position.ReadValue();
    
        // La lógica correcta: usar la profundidad del mapa de puntos.
        // Esto garantiza que las proporciones X, Y se calculen de la misma forma 
        // tanto para los puntos de referencia como para el mouse.
        float profundidadCalculo = Mathf.Abs(contenedorTrazos.position.z - Camera.main.transform.position.z);
    
        Vector3 posicionMouseProfundidad = new Vector3(posicionPantalla.x, posicionPantalla.y, profundidadCalculo);
        return Camera.main.ScreenToWorldPoint(posicionMouseProfundidad);
    }

    void CalcularYVerificarVictoria()
    {
        // Asegurarse de tener data suficiente
        if (puntosReferencia.Count == 0 || todosLosPuntosDibujados.Count == 0) return;

        int aciertos = 0;
        // Counts how many reference points have at least one drawn point within radioTolerancia.
        int puntosReferenciaEncontrados = 0;

        // Aciertos = Cuántos puntos que el usuario dibujó están muy cerca de algún punto válido de referencia
        foreach (Vector2 puntoUsuario in todosLosPuntosDibujados)
        {
            foreach (Vector2 puntoRef in puntosReferencia)
            {
                if (Vector2.Distance(puntoRef, puntoUsuario) <= radioTolerancia)
                {
                    aciertos++;
                    break; // Ya contó este punto del usuario como acierto, sigue al siguiente punto del usuario
                }
            }
        }

        // Precisión hacia atrás: Cuánto abarcó de la referencia total
        foreach (Vector2 puntoRef in puntosReferencia)
        {
            foreach (Vector2 puntoUsuario in todosLosPuntosDibujados)
            {
                if (Vector2.Distance(puntoRef, puntoUsuario) <= radioTolerancia)
                {
                    puntosReferenciaEncontrados++;
                    break;
                }
            }
        }

        // Calculo de porcentaje de precisión (aciertos por cobertura)
        float precisionUsuario = ((float)aciertos / todosLosPuntosDibujados.Count) * ((float)puntosReferenciaEncontrados / puntosReferencia.Count) * 100f;

        
        Debug.Log(string.Format("{0}/{1} | {2}/{3}", aciertos, todosLosPuntosDibujados.Count,puntosReferenciaEncontrados,puntosReferencia.Count));
        if (precisionUsuario >= precisionParaVictoria)
        {
            Debug.Log($"¡Ganaste! Precisión alcanzada: {precisionUsuario:F1}%");
            juegoTerminado = true;
            
            // Activar el paso al templo
            if (puertaTemplo != null)
            {
                puertaTemplo.tieneElMapa = true;
            }
            foreach (GameObject g in gobjectsToDeactivateWin)
            {
                g.SetActive(false);
            }

            // Assumes an object tagged Player exists; the lookup result is not null-checked.
            if (GameObject.FindGameObjectWithTag("Player").TryGetComponent(out PlayerController playerController))
            {
                playerController.PuedeMoverse = true;
            }
        }
        else
        {
            Debug.Log($"¡Perdiste! Precisión alcanzada: {precisionUsuario:F1}%");
            juegoTerminado = true;
            // On a loss these objects are switched on, not off, despite the array name;
            // ResetearTrazos turns them back off.
            foreach (GameObject g in gobjectsToDeactivateLose)
            {
                g.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears all strokes and drawn points and reopens the game so the player can try again.
    /// </summary>
    public void ResetearTrazos()
    {
        // Eliminar todos los hijos del contenedorTrazos de forma segura sin borrar el padre
        if (contenedorTrazos != null)
        {
            foreach (Transform child in contenedorTrazos)
            {
                // Destroy is deferred to the end of the frame, so removing children while
                // iterating the container does not disturb the loop.
                Destroy(child.gameObject);
            }
        }

        // Limpiar memoria
        todosLosPuntosDibujados.Clear();
        lineaActual = null;
        juegoTerminado = false;

        foreach (GameObject g in gobjectsToDeactivateLose)
        {
            if (g!=null)
            {
                g.SetActive(false);
            }
        }
    }
}
