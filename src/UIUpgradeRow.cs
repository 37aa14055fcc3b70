/*
 * One row of the biome upgrade shop. Init must supply the upgrade before Start, because Start
 * finds the child button, texts and image by name, fills them from that upgrade and hooks up the
 * buy button. An upgrade with a biome uses the biome's index plus one in its sprite and
 * localisation keys; one without a biome uses the all-biomes sprite and texts. Each frame the
 * button is enabled only when coins cover the price.
 */
using UnityEngine;
using UnityEngine.UI;

using Scripts.Data;

public class UIUpgradeRow : MonoBehaviour {
    Text titleText = null;
    Text priceText = null;
    Text descriptionText = null;
    Image thumbImage = null;
    Button button = null;

    Upgrade _upgrade = null;

    public void Init(Upgrade upgrade) {
        _upgrade = upgrade;
        
    }

    // Use this for initialization
    void Start () {
        button = transform.Find("Button").GetComponent<Button>();
        button.onClick.AddListener(OnBuyButtonClick);
        priceText = transform.Find("Button").Find("Text").GetComponent<Text>();
        titleText = transform.Find("Title").GetComponent<Text>();
        descriptionText = transform.Find("Description").GetComponent<Text>();
        thumbImage = transform.Find("Image").GetComponent<Image>();
        
        priceText.text = Data.GetValue(_upgrade.price);

        Sprite thumbSprite = null;

        if(_upgrade.biome != null) {
            // Biome index 0 maps to sprite "1.1" and key "biomeName1".
            thumbSprite = Resources.Load<Sprite>("Sprites/Animals Border/" + ((int)(_upgrade.biome) + 1) + ".1");
            titleText.text = Localization.instance.Get("biomeName" + ((int)(_upgrade.biome) + 1));
            descriptionText.text = Localization.instance.Get("upgrade_biome_desription", Localization.instance.Get("biomeName" + (((int)(_upgrade.biome) + 1).ToString())), _upgrade.profit);
        } else {
            thumbSprite = Resources.Load<Sprite>("Sprites/Animals Border/all");
            titleText.text = Localization.instance.Get("За все биомы");
            descriptionText.text = Localization.instance.Get("upgrade_all_biomes_desription", _upgrade.profit);
        }

        if(thumbSprite != null) {
            thumbImage.sprite = thumbSprite;
        } else {
            // With no sprite found, the thumbnail is made fully transparent.
            thumbImage.color = new Color(0, 0, 0, 0);
        }
    }

    public void OnBuyButtonClick() {
        // The purchase is handed to the upgrader by id; the row itself changes no state.
        Game.instance.upgrader.BuyUpgrade(_upgrade.id);
    }


    // Update is called once per frame
    void Update () {
        button.interactable = (Game.instance.coins >= _upgrade.price);
    }
}
