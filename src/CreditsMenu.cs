/*
 * Holds inspector references for the credits screen; adds no behavior.
 */
using UnityEngine;

public class CreditsMenu : MonoBehaviour {

    [SerializeField] private TouchButton _backButton;
    [SerializeField] private TextMesh _creditsListText;
    [SerializeField] private TitleMenu _titleMenu;
}
