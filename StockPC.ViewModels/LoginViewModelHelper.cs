/*
 * Handles login and password-change replies from the server and applies them to the shared view
 * models. Each Revc method posts its payload to the main loop handle, and the matching Execute
 * method then runs there with the payload as its argument. A successful login fills UserInfoHelper
 * and MainViewModel and requests the stock codes. A failed one either removes the user during a
 * reconnect or resets the login form and the trade socket client. A successful password change
 * stores the new password, resets the trade client, closes the login view and raises CommHelper's
 * password-changed event.
 */
using StockPC.Models;
using StockPC.Models.Result;
using StockPC.ViewModels.ViewModel;
using StockPC.WebScoket;
using System;
using System.Threading;
using Utilities;

namespace StockPC.ViewModels
{
    public class LoginViewModelHelper
    {
        public void RevcLoginData(object para)
        {
            // Post queues the callback and returns at once, so the reply is handled later on the
            // main loop and not on the caller's thread.
            AppUtils.GetInstance().getMainLoopHandle().Post(new SendOrPostCallback(ExecuteRevcLoginData), para);
        }

        public void ExecuteRevcLoginData(object para)
        {
            try
            {
                ResultLoginModel mt = para as ResultLoginModel;
                if (mt != null)
                {
                    if (mt.errorCode == 0)
                    {
                        // The session fields are filled before stock codes are requested, so later
                        // requests can use the user id and token.
                        UserInfoHelper.AccountName = mt.data.nickName;
                        UserInfoHelper.LoginName = mt.data.userName;
                        UserInfoHelper.UserId = mt.data.userId;
                        UserInfoHelper.TokenID = mt.data.token;
                        MainViewModel.GetInstance().LoginName = mt.data.userName;
                        LoginViewModel.Instace().IsEnable = true;
                        LoginViewModel.Instace().ReqStockCodeForOne();
                        // On a reconnect the main view's showName is set back to its SelectItem.
                        if (LoginViewModel.Instace().IsReConnet == true)
                        {
                            MainViewModel.GetInstance().showName = MainViewModel.GetInstance().SelectItem;
                        }
                    }
                    else
                    {
                        StockMessageBox.Show(mt.message);
                        if (LoginViewModel.Instace().IsReConnet == true)
                        {
                            MainViewModel.GetInstance().RemoveUser();
                        }
                        else
                        {
                            // This resets the login form: the progress text is cleared, the trade
                            // socket client is destroyed and shown again, and the login control is
                            // enabled.
                            LoginViewModel.Instace().ProText = "";
                            TradeServerWSClient.Instance(null, null).destroy();
                            LoginViewModel.Instace().IsEnable = true;
                            TradeServerWSClient.Instance(null, null).Dispaly();
                        }
                    }
                }
                else
                {
                    LogHelper.Info("登录返回数据无效");
                    StockMessageBox.Show("登录失败");
                    LoginViewModel.Instace().ProText = "";
                    TradeServerWSClient.Instance(null, null).destroy();
                    LoginViewModel.Instace().IsEnable = true;
                    TradeServerWSClient.Instance(null, null).Dispaly();
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the login form usable again by clearing the progress text
                // and re-enabling it, and the exception is logged.
                LoginViewModel.Instace().ProText = "";
                LoginViewModel.Instace().IsEnable = true;
                LogHelper.Info(ex.ToString());
            }
        }

        /// <summary>
        /// Like RevcLoginData, this queues the password reply onto the main loop and returns at
        /// once.
        /// </summary>
        public void RevcUpdatePswData(object para)
        {
            AppUtils.GetInstance().getMainLoopHandle().Post(new SendOrPostCallback(ExecuteRevcUpdatePSwData), para);
        }

        public void ExecuteRevcUpdatePSwData(object para)
        {
            try
            {
                ResultUpdatePswModel mt = para as ResultUpdatePswModel;
                if (mt != null)
                {
                    if (mt.errorCode == 0)
                    {
                        // The new password is stored before the trade client is reset, and the
                        // password-changed event is raised only after the login view has closed.
                        UserInfoHelper.Password = mt.data.newPassword;
                        UpdatePswViewModel.Instance().CannelExecuteChanged();
                        TradeServerWSClient.Instance(null, null).destroy();
                        TradeServerWSClient.Instance(null, null).Dispaly();
                        LoginViewModel.Instace().ClosedThis();
                        CommHelper.Instance().DoUpdatePwsSussEvent();
                    }
                    else
                    {
                        // A non-zero errorCode only shows the server's message, so the session and
                        // the stored password stay unchanged.
                        StockMessageBox.Show(mt.message);
                    }
                }
                else
                {
                    LogHelper.Info("修改密码返回数据无效");
                    StockMessageBox.Show("修改密码失败");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.ToString());
            }
        }
    }
}
