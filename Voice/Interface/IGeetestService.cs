/*
 * Geetest verification and one-login contract: calls start checks and captcha or token requests,
 * and results come back through events; the enum classifies token request outcomes.
 */
using System;
using System.Collections.Generic;

namespace Voice.Interface
{
    public interface IGeetestService
    {
        void OnePassCheck(string phoneNumber);
        void OnePassDestroy();
        event Action<string, bool, Object> OnePassCheckResult;

        void GetCaptchaButton();
        event Action<string, bool, Object> CaptchaButtonResult;

        void OneLoginRegisterAndRequestToken(int LoginType);
        void OneLoginResisterInit();
        void OneLoginRegiestAgain();

        event Action<string, GeetestRequestTokenResultType, Dictionary<string, string>> OneLoginRequestTokenResult;

        void ManualCloseGeetestController();
    }

    /// <summary>
    /// Members up to CUIAppleLogin take implicit values 0 to 8, so inserting one shifts those after
    /// it; RequestTokenAgain and DefaultNull are pinned at 98 and 99.
    /// </summary>
    public enum GeetestRequestTokenResultType
    {
        RequestTokenFail,
        RequestTokenSuccess,
        ChangeAccountButtonClick,
        ReturnButtonClick,
        CUIPassWordLogin,
        CUIShortMessageLogin,
        CUIWeichatLogin,
        CUIQQLogin,
        CUIAppleLogin,
        RequestTokenAgain = 98,
        DefaultNull = 99,
    }
}
