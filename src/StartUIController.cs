/*
 * Loads the scene named "Main" when the start button is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartUIController : MonoBehaviour
{
    void Start()
    {
    }
    
    public void OnStartBtnClick()
    {
        
        SceneManager.LoadScene("Main");
    }
    
}
