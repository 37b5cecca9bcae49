/*
 * Bootstraps the app: Awake initializes the UI, event, pool and save singletons, then starts a
 * coroutine that waits for UI loading to finish before initializing the game, opening the start
 * window, and setting up audio and the remaining systems.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class AppSingleton : MonoSingleton<AppSingleton>
{
    public AppSingleton() { }

    private void Awake()
    {
        Singleton<QUISingleton>.Instance.Init();
        Singleton<QEventSingleton>.Instance.Init();
        MonoSingleton<QPoolSingleton>.Instance.Init();
        Singleton<QSaveSingleton>.Instance.LoadingData();
        StartCoroutine(OpenMnenue());
        
    }

    private void Start()
    {
        
        
    }
    System.Collections.IEnumerator OpenMnenue()
    {
        // Polls once per frame until the UI singleton finishes loading, so that no panel opens
        // before then.
        while (!Singleton<QUISingleton>.Instance.isLoadFinish)
            yield return 1;
        MonoSingleton<GameMain>.Instance.Init();
        Singleton<QUISingleton>.Instance.OpenPanel<StartUICtr>(ePanelType.Window);
        MonoSingleton<QAudioSingleton>.Instance.Init();
        MonoSingleton<GameMain>.Instance.MusicAndSoundController();
        Singleton<SetColor>.Instance.ReadTextInfo();
        MonoSingleton<CreateCtr>.Instance.Init();
    }

}
