/*
 * Fade transition that records asynchronous load progress while the level loads, then flags
 * completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SMLoadingTransition : SMFadeTransition {

    private bool loadingFinished = false;

    private float loadingProgress;
    public UILabel label;

    private int loop = 0;

    private int pointChangeEachFrame = 24;
    private string loading = "Chargement";
    private string loadingComplete = "Chargement terminé";


    /// <summary>
    /// When LoadLevel returns no AsyncOperation, loading is marked finished at once. Otherwise
    /// progress is sampled every frame until isDone.
    /// </summary>
    protected override IEnumerator DoLoadLevel() {
        AsyncOperation asyncOperation = LoadLevel() as AsyncOperation;
        if (asyncOperation != null)
        {
            while (!asyncOperation.isDone)
            {
                this.loadingProgress = asyncOperation.progress;
                yield return false;
            }
        }
        this.loadingFinished = true;
    }

    public void OnGUI()
    {
    }
}
