using UnityEngine;

/// <summary>
/// One upgrade panel of the lose screen: shows the level and the next price, its button buys the
/// next level, and it slides out of view while hidden.
/// </summary>
public class UpgradeHud : SlidingHudPanel
{
	public UpgradesManager.Kind kind;
	public TextMesh levelText;
	public TextMesh priceText;
	public Button buyButton;
	public HudManager hudManager;

	void Start ()
	{
		buyButton.clickDelegate = BuyClick;
	}

	public void WillShow ()
	{
		Upgrade[] upgrades = UpgradesManager.instance.GetUpgrades(kind);
		int level = UpgradesManager.instance.GetLevel(kind);
		levelText.text = "LVL " + level + "/" + upgrades.Length;
		priceText.text = level < upgrades.Length ? upgrades[level].price.ToString() : "MAX";
	}

	void BuyClick ()
	{
		if (UpgradesManager.instance.BuyNext(kind))
		{
			WillShow();
			hudManager.RefreshTotalGems();
		}
	}
}
