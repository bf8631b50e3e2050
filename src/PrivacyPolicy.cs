/*
 * Opens the publisher's privacy policy and terms-of-service pages in the system browser, one
 * public method per page.
 */
using UnityEngine;

public class PrivacyPolicy : MonoBehaviour
{
    public void OpenPrivacy()
    {
        Application.OpenURL("https://www.publisher.example/privacypolicy/");
    }

    public void OpenTerms()
    {
        Application.OpenURL("https://www.publisher.example/privacypolicy/index.php?id=terms-of-service");
    }
}
