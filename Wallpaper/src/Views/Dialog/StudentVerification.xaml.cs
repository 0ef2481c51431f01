/*
 * A two-step dialog that verifies a student and then binds an email address. The first button
 * checks the entered fields and the ID number, asks the service whether the email can be bound,
 * and sends a mail. On success it swaps the email panel for the code panel. The second button
 * binds the email with the entered code, checks the code, saves the student record and notifies
 * the main window. Outcomes are reported to AnalysisReportHelper as text labels, and each step
 * waits on its service calls through Result.
 */
using Microsoft.Win32;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Wallpaper.Helpers;
using Wallpaper.Services;
using Wallpaper.ViewModel;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// StudentVerification.xaml 的交互逻辑
    /// </summary>
    public partial class StudentVerification : UserControl
    {
        public StudentVerification()
        {
            InitializeComponent();
            // The four visibilities start in email-step state, and the first handler flips all
            // four on a successful send.
            Emailverification.Visibility = Visibility.Visible;
            Sendcode.Visibility = Visibility.Visible;
            Verificationcode.Visibility = Visibility.Collapsed;
            Bindingaccounts.Visibility = Visibility.Collapsed;
           

        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            // Fields are checked in this order: email, ID, school. The first empty or
            // whitespace-only field shows its message and stops the handler.
            if (string.IsNullOrWhiteSpace(Email.Text))
            {
                System.Windows.MessageBox.Show("请输入邮箱");
                return;
            }
            if (string.IsNullOrWhiteSpace(number.Text))
            {
                System.Windows.MessageBox.Show("请输入身份证");
                return;
            }
            if (string.IsNullOrWhiteSpace(University.Text))
            {
                System.Windows.MessageBox.Show("请输入学校");
                return;
            }
            //校验身份证（首先检验格式）
            if (Regex.IsMatch(number.Text, @"^(\d{15}$|^\d{18}$|^\d{17}(\d|X|x))$", RegexOptions.IgnoreCase))
            {
                // Reached only when the text is 15 digits, 18 digits, or 17 digits followed by a
                // digit or X in either case.
                if (IdentityCardHelper.CheckIDCard(number.Text))
                {//然后检验生日
                    if (IdentityCardHelper.CheckLessThan26(number.Text))
                    {
                        //是否已经绑定邮箱
                        var issent =  FunctionalServices.IsBindingEmailAsync(Email.Text);
                        // Result waits synchronously for the task. A false result goes to the else
                        // branch, which reports the already-bound label.
                        if ( issent.Result)
                        {
                            //发送邮箱
                            var SEND = FunctionalServices.SendMailAsync(Email.Text);
                            if (SEND.Result)
                            {
                                // The email entry and send button are hidden and the code entry
                                // and binding button are shown, so Button_Click_1 becomes usable.
                                Emailverification.Visibility = Visibility.Collapsed;
                                Sendcode.Visibility = Visibility.Collapsed;
                                Verificationcode.Visibility = Visibility.Visible;
                                Bindingaccounts.Visibility = Visibility.Visible;
                                AnalysisReportHelper.ABExperiment_Click("发送邮箱成功");
                            }
                            else
                            {
                                AnalysisReportHelper.ABExperiment_Click("邮箱发送失败或者邮箱填写错误");
                                System.Windows.MessageBox.Show("发送邮箱失败");
                            }
                        }
                        else
                        {
                            AnalysisReportHelper.ABExperiment_Click("该邮箱或者账户已经绑定过");
                            System.Windows.MessageBox.Show("发送邮箱失败");
                        }
                       

                    }
                    else
                    {
                        AnalysisReportHelper.ABExperiment_Click("该身份证超过26岁");
                        System.Windows.MessageBox.Show("学生认证失败");
                    }
                }
                else
                {
                    // Format failures and IdentityCardHelper.CheckIDCard failures send the same
                    // label and message, so analytics cannot tell them apart.
                    AnalysisReportHelper.ABExperiment_Click("身份证验证失败");
                    System.Windows.MessageBox.Show("身份证验证失败");
                }
            }
            else
            {
                AnalysisReportHelper.ABExperiment_Click("身份证验证失败");
                System.Windows.MessageBox.Show("身份证验证失败");
            }
        }


        private async void Button_Click_1(object sender, RoutedEventArgs e)
        {
            //进行邮箱绑定
            var aa = FunctionalServices.BindingEmailAsync(Email.Text, code.Text).Result;
            // Binding is tried before the code check, so CheckCodeAsync runs only after
            // BindingEmailAsync returned true. Both read the email and code text as it is when
            // this button is clicked.
            if (aa == true)
            {
                //校验验证码
                var vv = FunctionalServices.CheckCodeAsync(Email.Text, code.Text).Result;
                if (vv == true)
                {
                   // The save is awaited before reporting success. The StudentBinding callback
                   // then runs only if one is set.
                   await FunctionalServices.SaveStudentInformationAsync();
                    AnalysisReportHelper.ABExperiment_Click("学生绑定成功");
                    ViewModelLocator.Instance.MainWindowViewModel.StudentBinding?.Invoke();
                    System.Windows.MessageBox.Show("绑定成功");
                }
                else
                {
                    // Both failure paths show the same message and send no analytics label.
                    System.Windows.MessageBox.Show("绑定失败");
                }

            }
            else
            {
                System.Windows.MessageBox.Show("绑定失败");
            }
        }
    }
}
