/*
 * Lays out a calendar grid in which ChristmasCalendar gives every ChristmasCalendarDay child the
 * same fixed start and a 35-day span. Each day cell works out its date from _DayIndex, hides
 * itself outside the span, and prints the day of the month. It shows a collected marker for past
 * days and for today, and today's marker starts blinking when the award animation event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChristmasCalendar : MonoBehaviour {

	void Start() {
		ChristmasCalendarDay[] days = GetComponentsInChildren<ChristmasCalendarDay> ();
		if (days != null) {
			System.DateTime startingDate = new System.DateTime (2016, 11, 29);
			foreach (ChristmasCalendarDay day in days) {
				day.SetStartingDay (startingDate, 35);
			}
		}
	}

	void Update() {

	}
}

[RequireComponent(typeof(TextMesh))]
public class ChristmasCalendarDay : MonoBehaviour {

	public int _DayIndex;
	public GameObject _CollectedMarkerPrefab;

	GameObject m_collectedMarker;

	private TextMesh _Text;

    private bool isCurrentDay;

	void Awake() {
		Award2014PlaneRotator.EventAwardAnimationCompleted += EvAwardAnimationCompleted;
		_Text = GetComponent<TextMesh> ();
		m_collectedMarker = Instantiate (_CollectedMarkerPrefab);
		m_collectedMarker.transform.parent = transform;
		m_collectedMarker.transform.localPosition = Vector3.zero;
		m_collectedMarker.transform.localScale = Vector3.one;
		m_collectedMarker.transform.localRotation = Quaternion.identity;
		m_collectedMarker.SetActive (false);
	}

	void OnDestroy() {
		Award2014PlaneRotator.EventAwardAnimationCompleted -= EvAwardAnimationCompleted;
	}

	void Start() {

    
	}

    void Update() {
   
    }

	public void SetStartingDay(System.DateTime startingDate, int numDays) {
		int dayOfWeek = (int) startingDate.DayOfWeek;
		// DayOfWeek counts from Sunday = 0; this shifts it so that Monday = 0 and Sunday = 6, so
		// Tuesday 2 becomes 1.
		dayOfWeek = (dayOfWeek + 6) % 7;
		// Cells are slots counted from the Monday of the first week. With a Tuesday start, slot 0
		// is hidden, slot 1 is the start date, and slot 35 is the last one shown, since 1 + 35 >
		// 35.
		this.gameObject.SetActive ((dayOfWeek <= _DayIndex) && ((dayOfWeek + numDays) > _DayIndex));
		System.DateTime currentDate = startingDate.AddDays (_DayIndex - dayOfWeek);
		int currentDay = currentDate.Day;
		_Text.text = currentDay.ToString ("D2");

		var giftDates = TSingleton<GiftsManager>.singleton.ListGiftDates;
		System.DateTime nowDate = TSingleton<GiftsManager>.singleton.ServerTime.Date;
		if (currentDate.Date < nowDate) {
			m_collectedMarker.SetActive (true);
			Animator anim = m_collectedMarker.GetComponent<Animator> ();
			if (anim) {
				anim.SetTrigger ("Show");
			}
		}
		if (currentDate.Date == nowDate) {
			m_collectedMarker.SetActive (true);
            isCurrentDay = true;
        }
	}

    private void EvAwardAnimationCompleted() {
        if (isCurrentDay) {
            Animator anim = m_collectedMarker.GetComponent<Animator>();
            if (anim) {
                anim.SetTrigger("StartBlinking");
            }
        }
    }
}
