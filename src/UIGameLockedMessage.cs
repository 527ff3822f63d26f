/*
 * Displays a level-unlock hint at a given position and keeps it fully visible for showTime
 * seconds. It then fades it out over about hideTime seconds and deactivates it. Components are
 * fetched on the first Show, and a new Show cancels any fade already running.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIGameLockedMessage : MonoBehaviour {

    const string MESSAGE = "Atinja o nível #level para desbloquear esse jogo";

    [SerializeField] private float showTime;
    [SerializeField] private float hideTime;
    [SerializeField] private Text message;
    private bool initialized;
    private RectTransform rectTransform;
    private CanvasGroup canvasGroup;
    private Coroutine hideProcess;

    void Initialize() {
        rectTransform = transform as RectTransform;
        canvasGroup = GetComponent<CanvasGroup>();
        initialized = true;
    }

    public void Show(int level, Vector2 position, bool leftPivot) {
        if(!initialized) { Initialize(); } 
        // Stopping the old fade keeps it from deactivating the newly shown message.
        if (hideProcess != null) { StopCoroutine(hideProcess); }
        message.text = MESSAGE.Replace("#level", level.ToString());
        rectTransform.pivot = leftPivot ? new Vector3(0, 0.5f) : new Vector3(1, 0.5f);
        rectTransform.position = position;
        canvasGroup.alpha = 1;
        gameObject.SetActive(true);
        hideProcess = StartCoroutine(HideProcess());
    }

    IEnumerator HideProcess() {
        yield return new WaitForSeconds(showTime);
        var hideSpeed = 1/hideTime;
        // t advances by deltaTime/hideTime each frame, so a hideTime of 0.5 with 0.02s frames
        // fades in 25 steps.
        for(float t = 0f; t < 1f; t+= hideSpeed*Time.deltaTime) {
            canvasGroup.alpha = Mathf.Lerp(1, 0, t);
            yield return null;
        }
        gameObject.SetActive(false);
        hideProcess = null;
    }

}
