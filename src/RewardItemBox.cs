using UnityEngine;

// UIQuestionBox's reward item box: nothing of it is called.
public class RewardItemBox : MonoBehaviour
{
}
