/*
 * Tests of the register, login and forgot-password screens. Each test checks that the field checks
 * run in a fixed order and show their message, that the server's refusals are shown, and that
 * success saves the login in Config and moves to the terms scene. The last test builds the server
 * itself twice over one state file to show that a signup survives a fresh build.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using UnityEngine;
using Xunit;
using static Tests.Play;

namespace Tests
{
    public class LoginTests
    {
        [Fact]
        public void Register_ChecksEachFieldThenSignsUpAndOpensTerms()
        {
            NewDevice();
            Open("RegisterScene");
            // With every field empty, the first check that reports is the first name.
            Assert.Contains("TextMessage: First Name is empty", Do("click ButtonRegister"));

            // The passwords differ in their last character, so the match check fails before the
            // length check is reached.
            Do("type InputName Ann", "type InputLastName Lee", "type InputEmail " + Email(), "type InputPassword secret123", "type InputConfirmPassword secret124");
            Assert.Contains("TextMessage: Password doesn't match", Do("click ButtonRegister"));

            // The passwords match but have five characters, below the minimum of 8.
            Do("type InputPassword short", "type InputConfirmPassword short");
            Assert.Contains("TextMessage: Password should be greater than or equal to 8 characters", Do("click ButtonRegister"));

            Do("type InputPassword secret123", "type InputConfirmPassword secret123");
            Assert.Contains("[scenes: TermsOfUseScene]", Do("click ButtonRegister"));
            // The saved login holds the names and the password exactly as typed.
            var saved = Config.GetLoginData().response.data;
            Assert.Equal("Ann", saved.first_name);
            Assert.Equal("secret123", saved.password);
        }

        [Fact]
        public void Register_RefusesAnEmailAlreadyTaken()
        {
            NewDevice();
            var email = Email();
            // SignUp registers the email on the server first, so the form's signup is refused and
            // the register scene stays open.
            SignUp(email, "secret123");
            Open("RegisterScene");
            Do("type InputName Ann", "type InputLastName Lee", "type InputEmail " + email, "type InputPassword secret123", "type InputConfirmPassword secret123");
            var screen = Do("click ButtonRegister");
            Assert.Contains("[scenes: RegisterScene]", screen);
            Assert.Contains("TextMessage: Email already exists", screen);
        }

        [Fact]
        public void Register_GoToLoginOpensLogin()
        {
            NewDevice();
            Open("RegisterScene");
            Assert.Contains("[scenes: LoginScene]", Do("click ButtonGotoLogin"));
        }

        [Fact]
        public void Login_ChecksThenShowsTheServersMessageOrOpensTerms()
        {
            NewDevice();
            var email = Email();
            SignUp(email, "secret123");
            Open("LoginScene");
            Do("type InputUserEmail " + email, "type InputUserPassword wrongpass");
            // A wrong password shows the server's message and saves no login; ButtonOk then closes
            // the message.
            Assert.Contains("TextMessage: Invalid username or password", Do("click ButtonLogin"));
            Assert.False(PlayerPrefs.HasKey("key_login"));
            Assert.DoesNotContain("Invalid username or password", Do("click ButtonOk"));

            // type with no text clears the field. With only the password cleared the password
            // message shows, and with both cleared the email message shows, so email is checked
            // first.
            Do("type InputUserPassword");
            Assert.Contains("TextMessage: Please Enter Password", Do("click ButtonLogin"));
            Do("type InputUserEmail");
            Assert.Contains("TextMessage: Please Enter Email", Do("click ButtonLogin"));

            Do("type InputUserEmail " + email, "type InputUserPassword secret123");
            Assert.Contains("[scenes: TermsOfUseScene]", Do("click ButtonLogin"));
            Assert.Equal(email, Config.GetLoginData().response.data.email);
        }

        [Fact]
        public void ForgotPassword_ChecksTheEmailThenShowsTheServersAnswer()
        {
            NewDevice();
            Open("LoginScene");
            Do("click ButtonForgotPassword");
            // An empty email is refused before any call; an unknown email gets the server's
            // answer, and the submit form closes.
            Assert.Contains("TextMessage: Email is empty", Do("click SubmitForgotButton"));

            Do("type InputForgotPassword nobody@example.com");
            var screen = Do("click SubmitForgotButton");
            Assert.Contains("TextMessage: This email is not registered", screen);
            Assert.DoesNotContain("(SubmitForgotButton)", screen);
        }

        [Fact]
        public void Server_BuiltAgainOnItsStateFileLogsInAPlayerRegisteredBefore()
        {
            // A fresh temp file per run keeps this state apart from every other run.
            var file = Path.Combine(Path.GetTempPath(), "game-server-" + Guid.NewGuid() + ".json");
            // Each Server() call builds a new host with --state pointing at the file and resolves
            // its Game, so the second call only knows the player through what the first left in
            // the file.
            GameServer.Game Server() => GameServer.Server.Build(new[] { "--state", file }).Services.GetRequiredService<GameServer.Game>();
            Server().Answer("signup", new GameServer.Call(new Dictionary<string, string> { ["email"] = "ann@example.com", ["password"] = "pw",
                ["confirm_password"] = "pw", ["first_name"] = "Ann", ["last_name"] = "Lee" }, "", ""));
            // Login takes its credentials as a Basic value, the Base64 of email:password, passed
            // as the Call's second argument.
            var basic = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann@example.com:pw"));
            Assert.Contains("Login successfully", Server().Answer("login", new GameServer.Call(new Dictionary<string, string>(), basic, "")));
        }
    }
}
