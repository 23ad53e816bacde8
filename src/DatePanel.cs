using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Birth date entry: year, month and day fields, today's date to begin with. Sure hands a valid
/// date to the result as year, month and day and closes; an invalid one keeps the panel open.
/// </summary>
public class DatePanel : MonoBehaviour
{
    public delegate void DateResult(string year, string month, string day);

    [SerializeField]
    private InputField YearInput;
    [SerializeField]
    private InputField MonthInput;
    [SerializeField]
    private InputField DayInput;
    [SerializeField]
    private Button SureBtn;
    [SerializeField]
    private Button CancelBtn;

    private DateResult _result;

    private void Awake()
    {
        SureBtn.onClick.AddListener(OnSureClick);
        CancelBtn.onClick.AddListener(Close);
    }

    public void Open(DateResult result)
    {
        _result = result;
        DateTime now = DateTime.Now;
        YearInput.text = now.Year.ToString();
        MonthInput.text = now.Month.ToString("00");
        DayInput.text = now.Day.ToString("00");
        gameObject.SetActive(true);
    }

    private void OnSureClick()
    {
        DateTime date;
        if (DateTime.TryParseExact(YearInput.text + "-" + MonthInput.text + "-" + DayInput.text, "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
        {
            _result(date.Year.ToString(), date.Month.ToString("00"), date.Day.ToString("00"));
            Close();
        }
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }
}
