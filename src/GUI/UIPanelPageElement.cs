using UnityEngine;

/// <summary>
/// Pagina de un UIPanelPageController: sabe su numero de pagina
/// </summary>
public class UIPanelPageElement : MonoBehaviour
{
    public int PageNumber;
}
