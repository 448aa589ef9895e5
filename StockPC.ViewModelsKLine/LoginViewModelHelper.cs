/*
 * Handles login and password-change replies. The Revc methods receive a reply object and post the
 * matching Execute method to the main loop handle, so view-model changes run there. A login with
 * errorCode 0 stores the user fields in UserInfoHelper, enables the login view and requests stock
 * codes. Any other login reply shows its message. On reconnect it then removes the user; otherwise
 * it resets the login view and calls destroy and then Dispaly on TradeServerWSClient. A successful
 * password change closes the dialogs, destroys the trade connection and then raises the success
 * event through CommHelper. Exceptions are logged.
 */
using StockPC.ViewModelsKLine.ViewModel;
using StockPC.WebScoketKLine;
using System;
using Utilities;
using StockPC.Models;
using StockPC.Models.Result;
using System.Threading;

namespace StockPC.ViewModelsKLine
{
    public class LoginViewModelHelper
    {
        public void RevcLoginData(Object para)
        {
            // Passes the raw reply to the main loop handle's Post, with ExecuteRevcLoginData as
            // the callback.
            AppUtils.GetInstance().getMainLoopHandle().Post(new SendOrPostCallback(ExecuteRevcLoginData), para);
        }

        public void ExecuteRevcLoginData(Object para)
        {
            try
            {
                // The "as" cast yields null both for a null reply and for a reply of another type.
                // Both cases go to the failure branch below.
                ResultLoginModel result = para as ResultLoginModel;
                if (result != null)
                {
                    if (result.errorCode == 0)
                    {
                        UserInfoHelper.AccountName = result.data.nickName;
                        UserInfoHelper.LoginName = result.data.userName;
                        UserInfoHelper.UserId = result.data.userId;
                        UserInfoHelper.TokenID = result.data.token;
                        MainViewModel.GetInstance().LoginName = result.data.userName;
                        LoginViewModel.Instace().IsEnable = true;
                        LoginViewModel.Instace().ReqStockCodeForOne();
                        // On reconnect, showName is restored from the current SelectItem.
                        if (LoginViewModel.Instace().IsReConnet)
                        {
                            MainViewModel.GetInstance().showName = MainViewModel.GetInstance().SelectItem;
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(result.message);
                        if (LoginViewModel.Instace().IsReConnet)
                        {
                            MainViewModel.GetInstance().RemoveUser();
                        }
                        else
                        {
                            LoginViewModel.Instace().ProText = "";
                            // Calls destroy and then Dispaly on the trade client, the same order
                            // used for an invalid reply.
                            TradeServerWSClient.Instance().destroy();
                            LoginViewModel.Instace().IsEnable = true;
                            TradeServerWSClient.Instance().Dispaly();
                        }
                    }
                }
                else
                {
                    LogHelper.Info("登录返回数据无效");
                    StockMessageBox.Show("登录失败");
                    LoginViewModel.Instace().ProText = "";
                    TradeServerWSClient.Instance().destroy();
                    LoginViewModel.Instace().IsEnable = true;
                    TradeServerWSClient.Instance().Dispaly();
                }
            }
            catch (Exception e)
            {
                // After an exception, only the progress text is cleared and the login button
                // enabled again. The trade client is left as it is.
                LoginViewModel.Instace().ProText = "";
                LoginViewModel.Instace().IsEnable = true;
                LogHelper.Info(e.ToString());
            }
        }

        public void RevcUpdatePswData(Object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(new SendOrPostCallback(ExecuteRevcUpdatePSwData), para);
        }

        public void ExecuteRevcUpdatePSwData(Object para)
        {
            try
            {
                ResultUpdatePswModel result = para as ResultUpdatePswModel;
                if (result != null)
                {
                    if (result.errorCode == 0)
                    {
                        // The new password is stored before the connection is torn down. The
                        // success event is raised last, so subscribers run after the client is
                        // destroyed and the login view is closed.
                        UserInfoHelper.Password = result.data.newPassword;
                        UpdatePswViewModel.Instance().CannelExecuteChanged();
                        //断开当前服务
                        TradeServerWSClient.Instance().destroy();
                        TradeServerWSClient.Instance().Dispaly();

                        LoginViewModel.Instace().ClosedThis();
                        MainViewModel.GetInstance().ClearThis();
                        CommHelper.Instance().DoUpdatePwsSussEvent();
                        
                    }
                    else
                    {
                        // A non-zero errorCode only shows the server message. The stored password
                        // and the connection stay unchanged.
                        StockMessageBox.Show(result.message);
                    }
                }
                else
                {
                    LogHelper.Info("修改密码返回数据无效");
                    StockMessageBox.Show("修改密码失败");
                }
            }
            catch (Exception e)
            {
                // Any exception is only logged. No message is shown to the user.
                LogHelper.Info(e.ToString());
            }
        }
    }
}
