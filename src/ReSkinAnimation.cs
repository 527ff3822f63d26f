/*
 * After each frame's animation update, replaces every child sprite with the same-named sprite from
 * the Resources path Games/ plus spriteSheetName.
 */
using UnityEngine;

public class ReSkinAnimation : MonoBehaviour {

    public string spriteSheetName;

    void LateUpdate() {
        Sprite[] images = Resources.LoadAll<Sprite>("Games/" + spriteSheetName);
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
            if (!sr.sprite) continue;
            string spriteName = sr.sprite.name;
            // Names with no match leave the animated sprite unchanged.
            Sprite newSprite = System.Array.Find(images, item => item.name == spriteName);
            if (newSprite) {
                sr.sprite = newSprite;
            }
        }
    }

}
