/*
 * Runs the credits as a coroutine: each role's text is shown, then each of its names is built from
 * letter prefabs with 2D bodies by Name.Create and launched by Name.Shoot, which Start waits on
 * before pausing for the next name. The static open flag is set while the credits run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Credits : UnitySingleton<Credits> {
    public static bool open;

    public Text txtRole;
    public Credit[] credits;

    public GameObject space;
    public GameObject[] letters;

    public const float NAME_HOLD = 2f;
    public const float NAME_INTERVAL = 5f;
    public const bool randomOrderShoot = true;
    public const bool shootAllAtOnce = false;

    private IEnumerator Start() {
        open = true;
        int nameNumber = 0;
        for (int i = 0; i < credits.Length; i++) {

            Credit credit = credits[i];
            txtRole.text = credit.role;

            for (int j = 0; j < credit.names.Length; j++) {
                string name = credit.names[j];

                Name newName = Name.Create(name, nameNumber++, gameObject, space, letters);
                // Per name: 2 s visible, the shot, then 5 s before the next name, so a role with
                // three names takes at least 21 s.
                yield return new WaitForSeconds(NAME_HOLD);
                yield return StartCoroutine(newName.Shoot(shootAllAtOnce));
                yield return new WaitForSeconds(NAME_INTERVAL);
            }
        }
    }

    /// <summary>
    /// Closing the credits screen hands control back to the game (open stops GameController).
    /// </summary>
    private void OnDisable() {
        open = false;
    }

    [System.Serializable]
    public class Credit {
        public string[] names;

        [Multiline]
        public string role;
    }

    public class Name {
        public string name;
        public Rigidbody2D[] rbs;

        public static Name Create(string name, int nameNumber, GameObject parent, GameObject space, GameObject[] letters) {
            Name createdName = new Name();
            createdName.name = name;
            // One body per character, spaces included, filled in the same order as the string.
            createdName.rbs = new Rigidbody2D[name.Length];

            Transform previousLetter = null;
            int currentLetter = 0;

            foreach (char c in name) {

                // Example: 'C' is 67, so index 2; lowercase 'c' is 99, giving 34, which the step
                // below brings to 2.
                int letterIndex = c - 65; // Where A should translate to 0.

                if (letterIndex > 25) { // If lowercase
                    letterIndex -= 32; // Convert to uppercase
                }


                // Space is chosen before indexing, since its code would give a negative index.
                GameObject selectedLetter = (c == ' ') ? space : letters[letterIndex];

                var currentLetterObject = Instantiate(selectedLetter);

                if (previousLetter == null) {
                    currentLetterObject.transform.position = parent.transform.position;
                } else {
                    // Each letter is placed at the first child of the letter before it, so each
                    // letter prefab needs that child to mark where the next letter starts.
                    currentLetterObject.transform.position = previousLetter.GetChild(0).position;
                }

                Rigidbody2D rb = currentLetterObject.gameObject.AddComponent<Rigidbody2D>();
                rb.isKinematic = false;
                rb.mass = 2;

                SpriteRenderer renderer = currentLetterObject.gameObject.GetComponent<SpriteRenderer>();
                renderer.color = Globals.instance.playerColours[Random.Range(0, Globals.instance.playerColours.Length)];

                previousLetter = currentLetterObject.transform;
                createdName.rbs[currentLetter] = rb;
                currentLetter++;
            }

            return createdName;
        }

        public IEnumerator Shoot(bool allAtOnce) {
            Shuffle(rbs);
            foreach (Rigidbody2D rb in rbs) {
                // Shoot at a new angle each letter
                var angle = Random.Range(35f, 55f);
                // 0.017453292 is π/180, turning degrees to radians; the unit vector is then scaled
                // to a speed of 30 to 40.
                rb.velocity = new Vector2(Mathf.Cos(0.017453292f * angle), Mathf.Sin(0.017453292f * angle));
                rb.velocity *= Random.Range(30f, 40f);
                if (!allAtOnce) yield return new WaitForSeconds(Random.Range(0.01f, 0.1f));
            }
            yield return 1;
        }

        /// <summary>
        /// In-place Fisher-Yates shuffle: each slot swaps with a random slot at or after it, so the
        /// letters fly in random order.
        /// </summary>
        void Shuffle(Rigidbody2D[] texts) {
            for (var i = 0; i < texts.Length; i++) {
                Rigidbody2D tmp = texts[i];
                int r = Random.Range(i, texts.Length);
                texts[i] = texts[r];
                texts[r] = tmp;
            }
        }
    }
}
