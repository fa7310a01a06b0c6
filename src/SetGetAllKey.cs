using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Writes sample keys, then copies every key listed in "allKeys" to one PlayerPrefs string and
/// writes them back from it.
/// </summary>
public class SetGetAllKey : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        ObscuredPrefs.SetInt("key1", 1);
        ObscuredPrefs.SetFloat("key2", 1.12313f);
        ObscuredPrefs.SetBool("key3", false);
        ObscuredPrefs.SetString("key4", "sample");
        ObscuredPrefs.Save();

        //Сохраняем текущие значения всех ключей
        SaveAllValuesKeys();

        //грузим значение всех ключей из префов
        LoadAllValuesKeys();
    }

    /*сохраняем значение всех ключей
    в allKeysValues сохраняяем значения по принципу в ключе allKeys разделенные %$ иначе бы было сложно*/
    void SaveAllValuesKeys(){
        // "allKeys" entries are separated by '%' and look like name$type; entries without a known
        // type are skipped.
        string allKeys = PlayerPrefs.GetString("allKeys");
        string allKeysValues = string.Empty;

        //в m есть данные типа ключбул имя$key=хз открыта машина true=true
        char m = '%';
        char s = '$';
        string[] MKeys = allKeys.Split(m); //все ключи
        
        //проходим по масссиву с ключами
        for (int i = 0; i < MKeys.Length; i++){
            string[] SMKeys = MKeys[i].Split(s);
            if (SMKeys.Length == 2 && SMKeys[1] == "int"){
                //если в массиве SMKeys найдены данные то достаем значения ключа и добавляем в в строку allKeysValues
                allKeysValues = allKeysValues + m + ObscuredPrefs.GetInt(SMKeys[0]);
            }else if (SMKeys.Length == 2 && SMKeys[1] == "float"){
                allKeysValues = allKeysValues + m + ObscuredPrefs.GetFloat(SMKeys[0]);
            }else if (SMKeys.Length == 2 && SMKeys[1] == "string"){
                allKeysValues = allKeysValues + m + ObscuredPrefs.GetString(SMKeys[0]);
            }else if (SMKeys.Length == 2 && SMKeys[1] == "bool"){
                allKeysValues = allKeysValues + m + ObscuredPrefs.GetBool(SMKeys[0]);
            }
        }

        PlayerPrefs.SetString("allKeysValues", allKeysValues);
        PlayerPrefs.Save();

        Debug.Log(allKeys);
        Debug.Log(allKeysValues);
    }

    /*грузим из allKeysValues и заново записываем значения ключам из allKeys
    объеденые %$*/
    void LoadAllValuesKeys(){
        string allKeysValues = PlayerPrefs.GetString("allKeysValues");
        string allKeys = PlayerPrefs.GetString("allKeys");
        //в m есть данные типа ключбул имя$key=хз открыта машина true=true
        char m = '%';
        char s = '$';
        //если размер массива MKeys и массива SValueKeys равны значит всё норм и можно загружать
        string[] MKeys = allKeys.Split(m);
        string[] MValueKeys = allKeysValues.Split(m);
        // Values are restored only when key and value counts match; otherwise nothing is written.
        if (MKeys.Length == MValueKeys.Length){
            //идем по массиву с ключами
            for (int i = 0; i < MKeys.Length; i++){
                string[] MSKeys = MKeys[i].Split(s);
                //какой формат ключа видим?
                if (MSKeys.Length == 2 && MSKeys[1] == "int"){
                    // Parse throws if a stored value is not an integer.
                    ObscuredPrefs.SetInt(MSKeys[0], System.Int32.Parse(MValueKeys[i]));
                }else if (MSKeys.Length == 2 && MSKeys[1] == "string"){
                    ObscuredPrefs.SetString(MSKeys[0], MValueKeys[i]);
                }else if (MSKeys.Length == 2 && MSKeys[1] == "float"){
                    ObscuredPrefs.SetFloat(MSKeys[0], System.Convert.ToSingle(MValueKeys[i]));
                }else if (MSKeys.Length == 2 && MSKeys[1] == "bool"){
                    // Bools were written with ToString, so only "True" restores true.
                    if (MValueKeys[i] == "True"){
                        ObscuredPrefs.SetBool(MSKeys[0], true);
                    }else{
                        ObscuredPrefs.SetBool(MSKeys[0], false);
                    }
                }
            }
        }

        PlayerPrefs.Save();

        Debug.Log(ObscuredPrefs.GetBool("key3"));
    }
}
