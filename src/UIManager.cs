/*
 * Finds the UI's panels among its children, inactive ones too.
 */
using UnityEngine;

public class UIManager : SingletonMonoBehaviour<UIManager>
{
    public T OpenModal<T>() where T : Component
    {
        T panel = GetComponentInChildren<T>(true);
        panel.gameObject.SetActive(true);
        return panel;
    }

    public T GetMenu<T>() where T : Component
    {
        return GetComponentInChildren<T>(true);
    }
}
