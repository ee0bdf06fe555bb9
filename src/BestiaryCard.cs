/*
 * Displays one bestiary card. SetCard fills in sprites, the localized label, the copy count and
 * gold or timed styling from a CardsManager.CardData. Update then counts down a timed card's
 * remaining time. MasterSize crossfades the Size0 and Size2 sprites and MasterAlpha fades most
 * renderers; both setters go through UpdateSize, which rebuilds colors from the originals cached
 * in Awake. Move and Flip run GoTween flows: Move fades out, repositions and fades back in, while
 * Flip turns the root to 90 degrees, toggles the reverse side at that midpoint and turns back.
 */
using UnityEngine;

public class BestiaryCard : MonoBehaviour
{
    public GameObject _Root;
    public GameObject _FxJustUnlocked;

    public GameObject _Rewers;
    public SpriteRenderer _Background;
    public SpriteRenderer _BackgroundMulti1;
    public SpriteRenderer _BackgroundMulti2;
    public SpriteRenderer _Card;
    public SpriteRenderer Size0;
    public SpriteRenderer Size2;

    public TextMesh _Number;
    public TextMesh _Label;
    public TextMesh _CardID;
	public TextMesh _CardsNo;

	public Sprite _GoldBkgSprite;
	public Sprite _GoldRewersSprite;
    public SpriteRenderer _CardRewers;
    public SpriteRenderer _Icon;
	public SpriteRenderer _CardsNoIcon;

    public Color _GoldNormal;
    public Color _GoldAdditive;

	public SOColor _SOGoldNormal;
	public SOColor _SOGoldAdditive;

    public Color _ColorTimedActive = Color.white;
    public Color _ColorTimedNotActive = Color.white;
    [Header("Timed Card")]
    public Color _TimeNormal;
	public Color _TimeAdditive;

	public SOColor _SOTimeNormal;
	public SOColor _SOTimeAdditive;

    public Renderer _BackgroundQuad;
    public Sprite _TimeBkgSprite;
    public Sprite _TimeRewersSprite;
    public TextMesh _TimeLeft;

    public Transform _ProgressBar;
    public GameObject _ProgressBarIcon;

    /// <summary>
    /// These hold the original colors captured in Awake. UpdateSize only rewrites their alpha, so
    /// they must be read before MasterSize is first set.
    /// </summary>
    Color Size0_org;
    Color Size2_org;
    Color Number_org;
    Color Card_org;
    Color CardNo_org;
    Color Bkg_org;
    Color Rewers_org;

    GoTweenFlow flow = null;
    /// <summary>
    /// flipped is toggled only at the midpoint of the flip tween. flipping blocks another Flip
    /// until that midpoint is reached.
    /// </summary>
    bool flipped = false;
    bool flipping = false;
    bool card_visible = false;
    /// <summary>
    /// Copy of the collected count from SetCard. UpdateSize hides the count text and icon while it
    /// is 1 or less.
    /// </summary>
    int cards_no = 0;

    private float master_size = 1.0f;
    CardsManager.CardData m_CardData = null;

    private float master_alpha = 1.0f;

    /// <summary>
    /// Setting either property reapplies sizes and alphas at once through UpdateSize. This is how
    /// the GoTween floatProp("MasterAlpha") tweens in Move produce a fade.
    /// </summary>
    public float MasterSize
    {
        get { return master_size; }
        set
        {
            master_size = value;
            UpdateSize();
        }
    }

    public float MasterAlpha
    {
        get { return master_alpha; }
        set
        {
            master_alpha = value;
            UpdateSize();
        }
    }

    void Awake()
    {
        Size0_org = Size0.color;
        Size2_org = Size2.color;
        Number_org = _Number.color;
        Card_org = _Card.color;
        Bkg_org = _Background.color;
        Rewers_org = _CardRewers.color;
        CardNo_org = _CardsNo.color;

        // Setting size 0 here runs UpdateSize with the cached colors. Only Size0 stays active, and
        // with cards_no still 0 the count text and icon are hidden.
        MasterSize = 0.0f;
        _Background.enabled = false;
        _Card.enabled = false;
        _BackgroundMulti1.enabled = false;
        _BackgroundMulti2.enabled = false;
        _Number.GetComponent<Renderer>().sortingOrder = 0;
        _Label.GetComponent<Renderer>().sortingOrder = 5;
        _CardID.GetComponent<Renderer>().sortingOrder = 5;
    }

    void Start()
    {

    }

    void Update()
    {
        // SetCard enables Update only for timed cards. Once time runs out, the backgrounds take
        // the inactive tint and the component disables itself.
        if (m_CardData != null)
        {
            _TimeLeft.text = FormatTime(m_CardData.TimeLeft);

            if(_ProgressBar != null)
                _ProgressBar.localScale = new Vector3(m_CardData.TimeLeft01, _ProgressBar.localScale.y, _ProgressBar.localScale.z);

            if (m_CardData.TimeLeft <= 0)
            {
                MaterialExtension.SetColorKeepAlpha(_Background.material, _ColorTimedNotActive);
                MaterialExtension.SetColorKeepAlpha(_BackgroundQuad.material, _ColorTimedNotActive);
                enabled = false;
            }
        }
    }

    /// <summary>
    /// Formats time as MM:SS with the seconds floored, e.g. 125.7 gives "02:05". Zero or negative
    /// time gives an empty string, and minutes past 99 print with more digits.
    /// </summary>
    string FormatTime(float fSeconds)
    {
        if (fSeconds > 0)
        {
            int fMinutes = (int)(fSeconds / 60);

            fSeconds -= fMinutes * 60;

            return (fMinutes.ToString("D2") + ":" + Mathf.FloorToInt(fSeconds).ToString("D2"));
        }

        return string.Empty;
    }

    void UpdateSize()
    {
        // A size outside 0..1 is ignored entirely, and every renderer keeps its current state.
        if (master_size >= 0.0f && master_size <= 1.0f)
        {
            if (_TimeLeft.gameObject.activeSelf)
            {
                // The time readout shrinks from scale 1.3 at size 0 to 0.75 at size 1.
                _TimeLeft.transform.localScale = Vector3.one * Mathf.Lerp(1.3f, 0.75f, master_size);
            }

            // InverseLerp over 0..1 leaves master_size unchanged. Size0 fades out as Size2 fades
            // in, both scaled by master_alpha; size 0.25 at alpha 1 gives Size0 0.75 and Size2
            // 0.25.
            float hover = Mathf.InverseLerp(0.0f, 1.0f, master_size);
            Size0_org.a = (1.0f - hover) * master_alpha;
            Size0.color = Size0_org;
            _Number.transform.localScale = Vector3.Lerp(Vector3.one * 1.0f, Vector3.one * 0.7f, hover);
            Size2_org.a = hover * master_alpha;
            Size2.color = Size2_org;

            // Within 0.02 of either end only one size sprite stays active. Between those ends both
            // are active so they can crossfade.
            if (master_size < 0.02f)
            {
                Size0.gameObject.SetActive(true);
                Size2.gameObject.SetActive(false);
            }
            else if (master_size > (1.0f - 0.02f))
            {
                Size2.gameObject.SetActive(true);
                Size0.gameObject.SetActive(false);
            }
            else
            {
                Size2.gameObject.SetActive(true);
                Size0.gameObject.SetActive(true);
            }

            Number_org.a = master_alpha;
            _Number.color = Number_org;

            Card_org.a = master_alpha;
            _Card.color = Card_org;

            Bkg_org.a = master_alpha;
            _Background.color = Bkg_org;

            Rewers_org.a = master_alpha;
            _CardRewers.color = Rewers_org;

            // The count text and icon fade with master_size rather than master_alpha, so they are
            // invisible at size 0.
            CardNo_org.a = master_size;
            _CardsNo.color = CardNo_org;
            _CardsNoIcon.color = CardNo_org;
            if (cards_no <= 1)
            {
                _CardsNo.gameObject.SetActive(false);
                _CardsNoIcon.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Numbers of 25 and above are shown reduced by 24, so 25 displays as "01" and 30 as "06".
    /// Smaller numbers show as they are, padded to two digits.
    /// </summary>
    public void SetNumber(int number)
    {
        if (number < 25)
        {
            _Number.text = number.ToString("00");
        }
        else
        {
            _Number.text = (number - 24).ToString("00");
        }
    }

    public void Move(Vector3 new_position, bool show_after_move = true)
    {
        // A move shorter than 0.1 units is skipped with no fade.
        if (Vector3.Distance(new_position, transform.position) < 0.1f)
            return;

        GoTweenFlow flow = new GoTweenFlow();
        // Fades alpha to 0 over 0.2 s and jumps to the new position when that fade completes. If
        // requested, a fade back in starts at 0.21 s.
        GoTween hideTween = new GoTween(this, 0.2f, new GoTweenConfig().floatProp("MasterAlpha", 0.0f).setEaseType(GoEaseType.Linear));
        hideTween.setOnCompleteHandler((f) => { transform.position = new_position; });
        flow.insert(0.01f, hideTween);
        if (show_after_move)
            flow.insert(0.21f, new GoTween(this, 0.2f, new GoTweenConfig().floatProp("MasterAlpha", 1.0f).setEaseType(GoEaseType.Linear)));
        flow.autoRemoveOnComplete = true;
        flow.play();
    }

    public void MoveInstant(Vector3 new_position)
    {
        transform.position = new_position;
    }

    /// <summary>
    /// Timed styling is applied after gold styling, so a card that is both ends up with the timed
    /// sprites and colors.
    /// </summary>
    public void SetCard(CardsManager.CardData card, bool gold, int number)
    {
        Sprite cardSprite = card._Card.LoadSprite();

        _Card.enabled = true;
        _Card.sprite = cardSprite;

        _Background.enabled = true;

        if (number < 25)
        {
            _CardID.text = number.ToString("00");
        }
        else
        {
            _CardID.text = (number - 24).ToString("00");
        }

        _Label.GetComponent<LocalizationTextMesh>()._TextID = card._Card._DescriptionID;
        _Label.GetComponent<LocalizationTextMesh>().Text = TSingleton<LocalizationManager>.singleton.GetText(card._Card._DescriptionID);

        // The extra stacked backgrounds appear for 2 and for 3 or more collected copies. Awake is
        // where they start switched off.
        if (card.NumCollected > 1)
        {
            _BackgroundMulti1.enabled = true;
        }

        if (card.NumCollected > 2)
        {
            _BackgroundMulti2.enabled = true;
        }

		cards_no = card.NumCollected;
		_CardsNo.text = cards_no.ToString("00");
		// A count of exactly 1 is shown here, but UpdateSize hides it again on the next size or
		// alpha change.
		if(cards_no>=1)
		{
			_CardsNo.gameObject.SetActive(true);
			_CardsNoIcon.gameObject.SetActive(true);
		}
		else
		{
			_CardsNo.gameObject.SetActive(false);
			_CardsNoIcon.gameObject.SetActive(false);
		}
		

        // Both size sprites stay hidden until the next UpdateSize call turns one or both back on.
        Size0.gameObject.SetActive(false);
        Size2.gameObject.SetActive(false);

        if (card._Card._Gold)
        {
            _Background.sprite = _GoldBkgSprite;
            _BackgroundMulti1.sprite = _GoldBkgSprite;
            _BackgroundMulti2.sprite = _GoldBkgSprite;
            _CardRewers.sprite = _GoldRewersSprite;
            _Label.color = _GoldNormal;
            _Icon.color = _GoldAdditive;
        }

        if (card.IsTimedActive)
        {
            _Background.sprite = _TimeBkgSprite;
            _BackgroundMulti1.sprite = _TimeBkgSprite;
            _BackgroundMulti2.sprite = _TimeBkgSprite;
            _CardRewers.sprite = _TimeRewersSprite;
            _Label.color = _TimeNormal;
            _Icon.color = _TimeAdditive;

            MaterialExtension.SetColorKeepAlpha(_Background.material, card.TimeLeft > 0.0f ? _ColorTimedActive : _ColorTimedNotActive);
            MaterialExtension.SetColorKeepAlpha(_BackgroundQuad.material, card.TimeLeft > 0.0f ? _ColorTimedActive : _ColorTimedNotActive);
        }

        // The time readout, progress bar, background quad and bar icon appear only for a timed
        // card with at least one copy.
        _TimeLeft.gameObject.SetActive(card._Card.IsTimedActive && card.NumCollected > 0);

        if (_ProgressBar != null)
            _ProgressBar.gameObject.SetActive(card._Card.IsTimedActive && card.NumCollected > 0);

        if(_BackgroundQuad != null)
            _BackgroundQuad.gameObject.SetActive(card._Card.IsTimedActive && card.NumCollected > 0);

        if (_ProgressBarIcon != null)
            _ProgressBarIcon.SetActive(card._Card.IsTimedActive && cards_no > 0);

        // Update runs only for timed cards and reads m_CardData, which is set on the next line.
        enabled = card._Card.IsTimedActive;
        m_CardData = card;

        card_visible = true;

        // A stored value of 1 under "BestiaryJU"+CardID marks a newly unlocked card. Its effect is
        // shown once and the value is reset to 0 so it does not play again.
        if(PlayerPrefsWrapper.GetInt("BestiaryJU" + card.CardID, 0) == 1)
        {
            if(_FxJustUnlocked!= null)
            {
                _FxJustUnlocked.SetActive(true);
            }
            PlayerPrefsWrapper.SetInt("BestiaryJU" + card.CardID, 0);
        }
    }

    public TCard GetCard()
    {
        if(m_CardData != null)
        {
            return m_CardData._Card;
        }

        return null;
    }

    public void UnFlip()
    {
        if (flipped)
            Flip();
    }

    /// <summary>
    /// Returns false if no card has been set or a flip is already running. Otherwise it starts the
    /// flip and returns true before the flip finishes.
    /// </summary>
    public bool Flip()
    {
        if (!card_visible || flipping) return false;

		_Label.GetComponent<LocalizationTextMesh>().ForceUpdateCharacterSize();

        flipping = true;
        GoTweenFlow flow = new GoTweenFlow();
        // The first tween turns the root to 90 degrees about Y and toggles the reverse side on
        // completion. The second tween starts at 0.21 s and turns the root back to 0.
        GoTween turnTween = new GoTween(_Root.transform, 0.2f, new GoTweenConfig().rotation(Quaternion.AngleAxis(90.0f, Vector3.up)).setEaseType(GoEaseType.CubicInOut));
        turnTween.setOnCompleteHandler((f) =>
        {
            flipped = !flipped;

            if (flipped)
            {
                _Rewers.gameObject.SetActive(true);
            }
            else
            {
                _Rewers.gameObject.SetActive(false);
            }

            flipping = false;
        });
        flow.insert(0.01f, turnTween);
        flow.insert(0.21f, new GoTween(_Root.transform, 0.2f, new GoTweenConfig().rotation(Quaternion.AngleAxis(0.0f, Vector3.up)).setEaseType(GoEaseType.CubicInOut)));
        flow.autoRemoveOnComplete = true;
        flow.play();

        return true;
    }
}
