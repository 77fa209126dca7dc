using UnityEngine;

/// <summary>
/// One upgrade panel of the lose screen: shows the level and the next price, its button buys the
/// next level, and it slides out of view while hidden.
/// </summary>
public class UpgradeHud : MonoBehaviour
{
	public UpgradesManager.Kind kind;
	public TextMesh levelText;
	public TextMesh priceText;
	public Button buyButton;
	public HudManager hudManager;

	// Hidden panels wait this far to the side of their resting spot.
	static readonly Vector3 hideOffset = new Vector3(20, 0, 0);
	Vector3 shownPos, targetPos;
	bool _hidden;

	void Awake ()
	{
		// Taken in Awake so the resting spot is known even if hidden is set before Start.
		shownPos = targetPos = transform.localPosition;
	}

	void Start ()
	{
		buyButton.clickDelegate = BuyClick;
	}

	void Update ()
	{
		// A fixed share per frame, as the lose screen runs at a slowed time scale.
		transform.localPosition = Vector3.Lerp(transform.localPosition, targetPos, 0.2f);
	}

	public bool hidden
	{
		get {return _hidden;}
		set {
			_hidden = value;
			targetPos = _hidden ? shownPos + hideOffset : shownPos;
		}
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
