/*
 * On Awake, swaps the target sprite to the localized sprite collection named sName, keeping the
 * sprite name it currently shows.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dBaseSprite))]
public class tk2dLocalizedSprite : MonoBehaviour {

    public tk2dBaseSprite localizeTarget;
    public string sName;

    void Awake() {
        LocalizeAsset();
    }

    public void LocalizeAsset() {

        if (localizeTarget == null) {
            Debug.LogError("LocalizedAsset Base Sprite is null");
            return;
        }

        localizeTarget.SetSprite(MonoSingleton<MultiLanguageSetting>.Instance.getSpriteCollectionData(sName), localizeTarget.CurrentSprite.name);
    }
}
