/*
 * Supplies the HTML body of the one-time-password email as one fixed string. The method only
 * returns the template and fills in nothing, so the [[username]] and [[otpcode]] tokens come back
 * as written and must be replaced before sending; each appears exactly once. Styling lives in a
 * style block in the head, plus inline style attributes on some layout elements.
 */
using Microsoft.Extensions.Configuration;

namespace Data.Utility.Templates
{
    /// <summary>
    /// The document runs top to bottom: a centered header with a logo, a Verify OTP heading bar and
    /// an illustration; a greeting to [[username]] with a short explanation; the code in a .code
    /// paragraph inside the .btn box; a thin .line divider; a contact paragraph; and a row of four
    /// social icon links. The content blocks are capped at 500px wide.
    /// </summary>
    public static class TwoFactorOtp
    {
        /// <summary>
        /// The .code rule spaces the digits 1rem apart at 32px in #5972f2, the same value as the
        /// --primary variable. The heading bar and the link inside .btn share #1f698e as their
        /// background, with white or near-white text.
        /// </summary>
        public static string EmailTemplate(IConfiguration config)
        {
            // Because this is a verbatim @ literal, every newline and indent becomes part of the
            // returned HTML and backslashes are not escapes. A double quote would have to be
            // doubled, so all HTML attributes use single quotes. The string is not interpolated,
            // so the CSS braces need no escaping; turning it into $@ would mean doubling each
            // brace. The tokens are plain text, so a replacement must use the exact bracketed
            // lowercase form.
            return @"<!DOCTYPE html>
<html>
  <head>
    <title>Email Template</title>
    <style>
      @import url('https://v1.fontapi.ir/css/SFProDisplay');
      * {
        font-family: 'SF Pro Display', sans-serif;
      }
      :root {
        --primary: #5972f2;
      }
      body {
        font: normal  normal normal 16px/16px Inter;

                margin: 0;
                padding: 0;
                background-color: #f1f1f1;
                background: white;
              }

              .container {
                max-width: 500px;
                padding: 20px;
              }
              .container-second {
                max-width: 500px;
                margin: 0 auto;
                padding: 0px 20px;
              }

              .card {
                border-radius: 25px;
                background-color: white;
                padding: 40px;
                padding-bottom: 10px;
                text-align: center;
                border: 1px solid #7b97f5;
              }

              .card img {
                width: 100px;
              }

              .heading {
                font-size: 28px;
                font-weight: bold;
                margin-top: 15px;
                margin-bottom: 5px;
                background: #1f698e;
                width: 100%;
                padding: 20px 0px 20px 0px;
                justify-content: center;
                color: white;
                border-radius: 6px;
                font-family: SF Pro Display;
                font-weight: 600;
              }

.code {
        color: #5972f2;
        text-align: center;
        letter-spacing: 1rem;
        font-family: SF Pro Display;
        font-size: 32px;
        font-style: normal;
        font-weight: 400;
        line-height: 24px;
      }

              .card-image {
                margin-top: 20px;
              }
              .card-heading {
                font-size: 20px;
                justify-content: left;
                align-self: flex-start;

                color: #14121e;
                font-family: SF Pro Display;
                font-size: 20px;
                font-style: normal;
                font-weight: 600;
                line-height: normal;
              }
              .btn {
                display: flex;
                max-width: 500px;
                margin-top: 0;
                margin-left: auto;
                margin-right: auto;
                padding: 15px;
              }
              .btn a {
                padding: 15px;
                background: #1f698e;
                color: #f1f1f1;
                border: none;
                outline: none;
                border-radius: 6px;
                font-size: 16px;
                font-weight: 600;
                text-decoration:none;
              }
              .line {
                max-width: 500px;
                margin-top: 24px;
                margin-left: auto;
                margin-right: auto;
                border-bottom: 1px solid #e3ecf1;
              }
              .social {
                max-width: 500px;
                margin-top: 10px;
                margin-left: auto;
                margin-right: auto;
                display: flex;
                gap: 24px;
              }
              .social a {
                padding: 3px;
                text-decoration: none;
              }
            </style>
          </head>
          <body>
            <center>
                <div class='container' style='flex-direction: column;'>
                  <center style='margin-bottom: 12px !important;'>
                     <img src='https://storage.googleapis.com/example-public-bucket/Mail/logo-blue-black.png' width='150' height='40' alt='Logo' class='logo' />
                  </center>
 <center>
                  <h1 class='heading' style='margin: auto !important;'>
                   Verify OTP
                  </h1>
</center>
                  <center style='margin-top: 50px;'>
                    <img width='318' height='236.979' src='https://storage.googleapis.com/example-public-bucket/Mail/reset-password-illustration.png' />
                  </center>
                  
                </div>
            </center>

            <div class='container-second'>
<h1 class='card-heading'>Hey [[username]],</h1>
              <p style='font-size: 16px; margin-top: -24px; line-height: 24px'>

               To ensure the security of your account, we have generated a One-Time
      Password (OTP) for you
                <span style='font-weight: 600'>TallaNo.</span> <br />
               
              </p>
            </div>
            <div class='btn'>
              <p class='code'>[[otpcode]]</p>
            </div>
            <div class='line'></div>
            <div class='container-second'>
              <p style='font-size: 14px; margin-top: 10px; line-height: 24px'>
                Get in touch with us at support@tallano.example or +1 555 555 5555. <br />To
                find out more, please visit
                <span style='font-weight: 600'>www.tallano.example</span>
              </p>
            </div>
            <div class='social'>
              <a href='#' class='social-icon' style='margin-right: 28px !important;'>
                <img width='20' height='20' src='https://storage.googleapis.com/example-public-bucket/Mail/linkedin.png'>
              </a>
              <a href='#' class='social-icon' style='margin-right: 28px !important;'>
                <img width='20' height='20' src='https://storage.googleapis.com/example-public-bucket/Mail/facebook.png'>
              </a>
              <a href='#' class='social-icon' style='margin-right: 28px !important;'>
               <img width='20' height='20' src='https://storage.googleapis.com/example-public-bucket/Mail/instagram.png'>
              </a>
              <a href='#' class='social-icon' style='margin-right: 28px !important;'>
                <img width='20' height='20' src='https://storage.googleapis.com/example-public-bucket/Mail/twitter.png'>
              </a>
            </div>
          </body>
        </html>
        
";
        }
    }
}
