/*
 * Shows the main menu once the initial save load has finished and a further 0.6 s of scaled time
 * has passed. The quit button is activated first and is found even when it is inactive.
 */
using System.Collections;
using UnityEngine;

public class ShowMenuOnStart : MonoBehaviour
{
    public MainMenu menu;

    private void Start()
    {
        StartCoroutine(StartMenu());
    }

    IEnumerator StartMenu()
    {
        yield return new WaitUntil(() => SaveService.InitialLoadComplete);
        
        
        yield return new WaitForSeconds(0.6f);

        menu.CheckRemoveContinue();
        
        menu.gameObject.GetComponentInChildren<MainMenuQuitButton>(true)?.gameObject.SetActive(true);
        
        menu.gameObject.SetActive(true);
        menu.TurnOn();
    }
}
