using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scene-wide screen fades and the level-complete panel.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    /// <summary>
    /// Full-screen black overlay: alpha 1 is faded out, 0 is clear.
    /// </summary>
    public CanvasGroup Fade;
    public GameObject LevelCompletePanel;

    void Awake()
    {
        Instance = this;
    }

    public void FadeOut(float seconds)
    {
        Fade.DOFade(1, seconds);
    }

    public void FadeIn(float seconds)
    {
        Fade.DOFade(0, seconds);
    }

    public void LevelComplete()
    {
        LevelCompletePanel.SetActive(true);
    }
}
