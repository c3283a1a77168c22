/*
 * Shows the signed-in user's email and sizes its rect to the text's preferred width plus padding,
 * or hides itself when no one is signed in. This runs again each time it is enabled.
 */
using Evravel.Account;
using UnityEngine;
using UnityEngine.UI;

public class EvravelAccountInfoField : RectMonoBehaviour{
    public Text nameField;

    protected override void OnEnable() {
        User user = EvravelLoginWindow.SigninedUser;
        if (user == null) {
            this.gameObject.SetActive(false);
            return;
        }
        nameField.text = user.Email;
        var width = nameField.preferredWidth;
        // 18 units of padding, e.g. text 120 wide gives a field 138 wide.
        width = width + 18;
        Vector2 newSize = Rect.sizeDelta;
        newSize.x = width;
        Rect.sizeDelta = newSize;
    }
}
