/*
 * Redeems a coupon code through a chain of HTTP form posts and awards gems when the server
 * confirms. couponEnter normalises the code into dash-separated groups and stores it in
 * currentAnswer; it starts the certification request directly, or first registers a user id when
 * none is saved. PurchaseVerification hands the unescaped response to a callback, which reads the
 * JSON "code" field and starts the next request. "NUC" or "CTBU" leads to the use request with
 * certFlag, its "Y" leads to confirmation, and a confirmed "Y" grants the reward. Every step reads
 * the shared currentAnswer, so a new entry partway through changes the code that later steps send.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;

public class jCouponQuizManager : Singleton<jCouponQuizManager>
{

    /// <summary>
    /// Mutable endpoints for the chain: Cert first, then Check, then Confirm, with Reg used only
    /// when no coupon user id is saved.
    /// </summary>
    public static string ServerURL_Cert = "http://coupon.example/becomeCoupon/couponUs/excuteChkCoupon.ctv";
    public static string ServerURL_Check = "http://coupon.example/becomeCoupon/couponUs/excuteUseCoupon.ctv";
    public static string ServerURL_Confirm = "http://coupon.example/becomeCoupon/couponUs/excuteUseCouponConf.ctv";
    public static string ServerURL_Reg = "http://coupon.example/becomeCoupon/init/excuteGenerateUser.ctv";

    /// <summary>
    /// Receives the response body after Regex.Unescape has been applied.
    /// </summary>
    public delegate void CouponCallBack(string packet);

    public UIInput input_Coupon;

    /// <summary>
    /// Formatted code from the most recent entry, read by every later request in the chain.
    /// </summary>
    private string currentAnswer = string.Empty;
    private string currentCode = string.Empty;


    public void couponEnter(string couponCode)
    {
        checkAnswerAndReward(couponCode);
    }


    /// <summary>
    /// Posts only the package name. On a network error it ends quietly, without the popup that
    /// PurchaseVerification shows. On "Y" it saves "desc" as the coupon user id and resumes the
    /// certification step with currentAnswer; any other code ends the chain.
    /// </summary>
    public IEnumerator regVerification()
    {
        WWWForm form = new WWWForm();
        form.AddField("packageNm", "com.example.storygame");
        WWW www = new WWW(ServerURL_Reg, form);

        yield return www;
        Debug.Log("www.error : " + www.error);
        if (www.error != null)
        {
            yield break;
        }

        // Turns escape sequences in the body into the characters they stand for before JSON
        // parsing.
        string jsonText = Regex.Unescape(www.text);

        JSONObject json = new JSONObject(jsonText);

        if (json == null)
        {
            Debug.LogError("Failed Result:" + jsonText);
            yield break;
        }

        string code_ = json.GetField("code").str;

        if (code_.Equals("Y"))
        {
            String id_ = json.GetField("desc").str;

            Debug.Log("유저아이디 생성 : " + id_);

            UserInfoManager.instance().setSaveCouponUserID(id_);

            StartCoroutine(PurchaseVerification(ServerURL_Cert, currentAnswer, new CouponCallBack(PurchaseCallback)));
            
        }
        
    }

    /// <summary>
    /// Refuses codes once a coupon has been redeemed. Otherwise it strips dashes and requires at
    /// least 10 remaining characters before any request is made.
    /// </summary>
    private void checkAnswerAndReward(string answer)
    {
        if(UserInfoManager.instance().getSaveCoupon() == true)
        {
            Base.Instance.showToast("이미 쿠폰보상을 지급 받으셨습니다!");
        }
        else
        {
            // Only dashes are removed; spaces and letter case pass through to the length check and
            // the request unchanged.
            string tempAnswer = answer.Replace("-", string.Empty);

            Debug.Log("쿠폰 코드가 올바르지 않습니다. : " + tempAnswer.Length);

            if (tempAnswer.Length < 10)
            {
                Base.Instance.showToast("쿠폰 코드가 올바르지 않습니다.");
            }

            else
            {
                string realAnswer = string.Empty;

                // Regroups as four, four, then the rest: "ABCDEFGHIJKL" becomes "ABCD-EFGH-IJKL".
                if (tempAnswer.Length > 8)
                {
                    realAnswer = tempAnswer.Substring(0, 4) + "-" + tempAnswer.Substring(4, 4) + "-" + tempAnswer.Substring(8, tempAnswer.Length - 8);
                }
                else if (tempAnswer.Length > 4)
                {
                    realAnswer = tempAnswer.Substring(0, 4) + "-" + tempAnswer.Substring(4, tempAnswer.Length - 4);
                }

                else
                {
                    realAnswer = tempAnswer;
                }

                currentAnswer = realAnswer;

                Debug.LogError("모모 : " + currentAnswer);


                // A saved user id lets certification start immediately; without one,
                // regVerification first obtains an id and then starts the same step.
                if (!UserInfoManager.instance().getSaveCouponUserID().Equals(string.Empty))
                {
                    Debug.Log("아이디 있음 : " + UserInfoManager.instance().getSaveCouponUserID());
                    StartCoroutine(PurchaseVerification(ServerURL_Cert, currentAnswer, new CouponCallBack(PurchaseCallback)));
                }
                else
                {
                    Debug.Log("아이디 없음 : " + UserInfoManager.instance().getSaveCouponUserID());
                    StartCoroutine(regVerification());
                }
            }
        }
    }



    /// <summary>
    /// The user id is read when the request is built, so a call made right after registration sends
    /// the new id. certFlag "Y" is added only when isUsed is true. On a network error it shows a
    /// popup and ends without calling the callback, which stops the chain.
    /// </summary>
    public IEnumerator PurchaseVerification(string url, string answer, CouponCallBack callback, bool isUsed = false)
    {

        WWWForm form = new WWWForm();
        string userId = UserInfoManager.instance().getSaveCouponUserID();
        form.AddField("userId", userId);
        form.AddField("packageNm", "com.example.storygame");
        form.AddField("couponNum", answer);

        if (isUsed)
        {
            form.AddField("certFlag", "Y");
        }

        WWW www = new WWW(url, form);

        yield return www;
        Debug.Log("www.error BBBB : " + www.error);
        if (www.error != null)
        {
            Debug.Log("www.error AAAA : " + www.error);

            Base.Instance.openPopup_Text("인터넷에 연결할 수 없습니다.\n인터넷상태가 원활한 곳에서 다시 시도해주십시오.");

            yield break;
        }

        string jsonText = Regex.Unescape(www.text);

        callback(jsonText);
    }



    /// <summary>
    /// Shows the server's "desc" as a toast unless it equals one fixed message. Codes "NUC" and
    /// "CTBU" both move on to the use request with certFlag; any other code ends the chain, and the
    /// toast is the only feedback.
    /// </summary>
    private void PurchaseCallback(string packet)
    {
        Debug.LogError("Failed Result 1 :  " + packet);
        JSONObject json = new JSONObject(packet);
        string desc_ = json.GetField("desc").str;
        if (!desc_.Equals("쿠폰이 인증되었습니다. 인증된 쿠폰은 재사용 불가 합니다..."))
        {
            Base.Instance.showToast(desc_);
        }
        if (json == null)
        {
            Debug.LogError("Failed Result 2 : " + packet);
            return;
        }
        string code_ = json.GetField("code").str;

        if (code_.Equals("NUC"))
        {
            StartCoroutine(this.PurchaseVerification(ServerURL_Check, currentAnswer, this.CheckCallback, true));
        }
        else if (code_.Equals("CTBU"))
        {
            StartCoroutine(this.PurchaseVerification(ServerURL_Check, currentAnswer, this.CheckCallback, true));
        }
    }

    /// <summary>
    /// Only "Y" proceeds to the confirmation request, which is sent without certFlag; other codes
    /// end the chain silently.
    /// </summary>
    private void CheckCallback(string packet)
    {
        Debug.LogError("Failed Result 3 :" + packet);
        JSONObject json = new JSONObject(packet);
        if (json == null)
        {
            Debug.LogError("Failed Result 4 :" + packet);
            return;
        }
        string code_ = json.GetField("code").str;
        if (code_.Equals("Y"))
        {
            StartCoroutine(this.PurchaseVerification(ServerURL_Confirm, currentAnswer, this.ConfirmCallback));
        }
    }
    /// <summary>
    /// On "Y" it marks the coupon used before granting the reward, so later entries are refused. It
    /// then adds Integers.COUPON_GOLD gems, sets the glass flag for episode 0, refreshes and opens
    /// the reward popup. Other codes do nothing.
    /// </summary>
    private void ConfirmCallback(string packet)
    {

        Debug.LogError("Failed Result 5 :" + packet);
        JSONObject json = new JSONObject(packet);
        if (json == null)
        {
            Debug.LogError("Failed Result 6 :" + packet);
            return;
        }
        string code_ = json.GetField("code").str;
        if (code_.Equals("Y"))
        {
            Debug.Log("쿠본 지급 보상");
            Base.Instance.SoundPlayBgmSE("SE", "se_gem_add");
            UserInfoManager.instance().setSaveCoupon(true);
            UserInfoManager.instance().setAddGem(Integers.COUPON_GOLD);

            UserInfoManager.instance().setSaveGlass(0, true);
            Base.refresh();
            Base.Instance.openPopup_Coupon_Reward();
        }
    }



    void Start()
    {

    }

    void Update()
    {

    }

}
