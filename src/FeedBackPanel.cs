/*
 * Collects a feedback message and a contact (an email address or a digits-only ID), validates
 * them, and mails them with device and app details through SmtpClient.SendAsync. OnSubmitClick
 * checks the length, the contact format and the network, then shows LoadingMask, starts a
 * 30-second WaitToTimeout coroutine and calls SendMail. The completion callback only records a
 * SendState. FixedUpdate polls that state and runs OnSendSuccess or OnSendFailed, which hide the
 * mask and stop the timeout. _mailSent ties these together: it blocks a second send while one is
 * pending, and once a jump, timeout or result clears it, any later result is dropped.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Net.Mail;
using System.Text;
using System.Net.Configuration;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

/// <summary>
/// 版本：3.0 意见反馈面板
/// </summary>
public class FeedBackPanel : SettingChildPanelBase
{
    public Text CountText;
    public InputField Message;
    public InputField Address;
    public Button SubmitBtn;
    public Button JumpBtn;
    public Image LoadingMask;

    /// <summary>
    /// Read by the completion callback, FixedUpdate and both result handlers, and each of them does
    /// nothing while it is false.
    /// </summary>
    private bool _mailSent;
    /// <summary>
    /// Written by SendCompletedCallback and consumed by FixedUpdate, which resets it to None before
    /// acting so each result is handled once.
    /// </summary>
    private SendState _sendState;

    // 字数
    private int _length;
    /// <summary>
    /// Set true by Open, so OnSubmitClick ignores clicks until the panel has been opened.
    /// </summary>
    private bool _handleAble;
    private string _warnLimit = "请输入3-100字！";
    private string _successSubmit = "提交成功！感谢您的反馈！";
    private string _failedSubmit = "提交失败.......";

    public FeedBackPanel()
    {
    }

    private SmtpSpecifiedPickupDirectoryElement _unuse = new SmtpSpecifiedPickupDirectoryElement();

    private void Awake()
    {
        // Listeners are added once here in Awake, so reopening the panel does not add duplicates.
        EventListener();
    }

    private void FixedUpdate()
    {
        // A send that is cancelled without an error leaves the state at None, so only the timeout
        // or a jump ends that wait.
        if (_mailSent)
        {
            if (_sendState == SendState.Success)
            {
                _sendState = SendState.None;
                OnSendSuccess();
            }
            else if (_sendState == SendState.Failed)
            {
                _sendState = SendState.None;
                OnSendFailed();
            }
        }
    }

    public override void Open(Callback callback = null)
    {
        base.Open();

        // Clears both fields, resets the count to 0 and hides the mask before input is enabled.
        Init();
        _handleAble = true;
    }

    private void OnSubmitClick()
    {
        if (!_handleAble)
        {
            return;
        }
        // Only the lower bound is checked here; _length comes from OnValueChanged, so an untouched
        // message counts as 0.
        if (_length < 3)
        {
            CmdNetStageWarring.ShowToast(_warnLimit);
            return;
        }
        if (Address.text.Contains("@")) // 输入的为邮箱，走邮箱发送流程
        {
            if (!IsEmail(Address.text))
            {
                CmdNetStageWarring.ShowToast("请输入正确格式的邮箱地址或QQ");
                return;
            }
        }
        else // 输入的不是邮箱，走QQ发送流程
        {
            if (!IsQQ(Address.text))
            {
                CmdNetStageWarring.ShowToast("请输入正确格式的邮箱地址或QQ");
                return;
            }
        }

        if (!CmdNetStageWarring.CheckNetStage())
        {
            CmdNetStageWarring.ShowToast("当前无网络");
            return;
        }
        LoadingMask.gameObject.SetActive(true);
        // Started by name so that StopCoroutine("WaitToTimeout") in the jump and result handlers
        // can stop it, because Unity stops a string-started coroutine only by its name.
        StartCoroutine("WaitToTimeout", 30);
        SendMail();
    }

    private void OnJumpClick()
    {
        if (LoadingMask.gameObject.activeSelf)
        {
            StopCoroutine("WaitToTimeout");
            LoadingMask.gameObject.SetActive(false);
            // A result that arrives after this sees _mailSent as false and is dropped.
            _mailSent = false;
        }
    }

    private void OnValueChanged(string value)
    {
        _length = value.Length;
        // Shows, for example, "12/100" for a 12-character message.
        CountText.text = _length + "/100";
    }

    private void SendCompletedCallback(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        if (_mailSent)
        {
            // A cancelled send without an error sets no state at all.
            if (e.Cancelled == false && e.Error == null)
            {
                _sendState = SendState.Success;
            }
            else if (e.Error != null)
            {
                _sendState = SendState.Failed;
            }
        }
    }

    private void EventListener()
    {
        Message.onValueChanged.AddListener(OnValueChanged);
        SubmitBtn.onClick.AddListener(OnSubmitClick);
        JumpBtn.onClick.AddListener(OnJumpClick);
    }

    private void Init()
    {
        _length = 0;
        Message.text = string.Empty;
        Address.text = string.Empty;
        LoadingMask.gameObject.SetActive(false);
    }

    private void SendMail()
    {
        // Guards against a second send while one is pending. It is cleared by success, failure,
        // jump or timeout.
        if (!_mailSent)
        {
            _mailSent = true;

            // The body carries the contact, the message, the device brand and model, the OS
            // version and the formatted app version, one per line.
            string body = "\r学颜色\n\n\r联系方式：" + Address.text
                          + "\n\r反馈：" + Message.text
                + "\n\r手机标识：" + UnityFramework.DeviceManager.Instance.CurrentDevice.Brand
                          + " " + UnityFramework.DeviceManager.Instance.CurrentDevice.Model
                          + "\n\r操作系统：" + UnityFramework.DeviceManager.Instance.CurrentDevice.OSVersion
                          + "\n\rapp版本号：" + GetAppVersion();

            const string smtpAddr = "smtp.exmail.qq.com";
            SmtpClient client = new SmtpClient(smtpAddr);
            client.Port = 25;
            client.EnableSsl = true;

            client.UseDefaultCredentials = false;
            client.Timeout = 1;
            client.Credentials = new NetworkCredential("sender@feedback.example", "YOUR_SMTP_PASSWORD");

            MailMessage mail = new MailMessage(new MailAddress("sender@feedback.example"), new MailAddress("receiver@feedback.example"));
            mail.Body = body;
            mail.BodyEncoding = Encoding.UTF8;
            mail.Subject = "学颜色-意见反馈";
            mail.SubjectEncoding = Encoding.UTF8;
            // Sets a process-wide callback on ServicePointManager that accepts a server
            // certificate only when there are no SSL policy errors, and it replaces any callback
            // set elsewhere.
            ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };
            // Subscribed before the disposal handler, so the state is recorded before the message
            // and the client are disposed.
            client.SendCompleted += new SendCompletedEventHandler(SendCompletedCallback);
            client.SendCompleted += delegate { mail.Dispose(); client.Dispose(); };
            // Returns at once; the outcome arrives through the two SendCompleted handlers above.
            client.SendAsync(mail, "sender@feedback.example");
        }
    }

    private void OnSendSuccess()
    {
        if (_mailSent)
        {
            // On success the inputs are cleared, while on failure they are kept so the user can
            // submit again.
            Init();
            LoadingMask.gameObject.SetActive(false);
            CmdNetStageWarring.ShowToast(_successSubmit);
            StopCoroutine("WaitToTimeout");
            _mailSent = false;
        }
    }

    private void OnSendFailed()
    {
        if (_mailSent)
        {
            LoadingMask.gameObject.SetActive(false);
            CmdNetStageWarring.ShowToast(_failedSubmit);
            StopCoroutine("WaitToTimeout");
            _mailSent = false;
        }
    }

    private IEnumerator WaitToTimeout(float time)
    {
        yield return new WaitForSeconds(time);
        // A mask that is still showing means no result or jump has ended the wait yet.
        if (LoadingMask.gameObject.activeSelf)
        {
            LoadingMask.gameObject.SetActive(false);
            CmdNetStageWarring.ShowToast("超时");
            // As on a jump: a later submit sends again and the late result is ignored.
            _mailSent = false;
        }
    }

    /// <summary>
    /// 判断是否为邮箱地址
    /// </summary>
    /// <param name="source">字符串</param>
    /// <returns>结果</returns>
    private static bool IsEmail(string source)
    {
        // The address must start with a letter or digit, followed by runs of letters or digits,
        // each optionally preceded by _, . or -. Then comes @, a domain built the same way using .
        // or -, and finally a dot and two or more letters.
        Regex regex = new Regex(@"^[A-Za-z0-9](([_\.\-]?[a-zA-Z0-9]+)*)@([A-Za-z0-9]+)(([\.\-]?[a-zA-Z0-9]+)*)\.([A-Za-z]{2,})$");
        return regex.IsMatch(source);
    }

    /// <summary>
    /// 判断是否为QQ号
    /// </summary>
    /// <param name="source">字符串</param>
    /// <returns>结果</returns>
    private static bool IsQQ(string source)
    {
        // Any string of digits passes, and so does an empty address, because the pattern allows
        // zero digits.
        Regex regex = new Regex(@"^[0-9]*$");
        return regex.IsMatch(source);
    }

    /// <summary>
    /// 获取应用版本号
    /// </summary>
    private string GetAppVersion()
    {
        // For example, "1.2.3" gives "V1.2.3"; "1.2.30" is cut to five characters and gives
        // "V1.2.3"; "1.2" gives "V1.2.0".
        var version = Application.version;
        if (version.Length >= 5)
        {
            version = "V" + version.Substring(0, 5);
        }
        else
        {
            version = "V" + version.Substring(0, 3) + ".0";
        }
        return version;
    }
}
