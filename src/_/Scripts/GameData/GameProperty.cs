/*
 * Holds one named value typed Float, Int, String or Bool, and keeps all four representations
 * filled so that readers can ask for any of them. JsonDeserialize sets the type, parses the
 * matching typed field and derives the other fields from it. setValueFromString instead parses one
 * string into every field and leaves the type unchanged. getValueAsString and getValueAsFloat
 * answer from the field that matches the declared type.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using System.Security.Cryptography;

using System;
using System.Globalization;

public class GameProperty
{
    string _propertyID = "null_property";
    public string propertyID
    {
        get
        {
            return _propertyID;
        }
    }

    PropertyType _propertyType;
    public PropertyType propertyType
    {
        get
        {
            return _propertyType;
        }
    }

    string _StringValue;
    public string StringValue
    {
        get { return _StringValue; }
    }

    float _FloatValue;
    public float FloatValue
    {
        get { return _FloatValue; }
    }

    int _IntValue;
    public int IntValue
    {
        get { return _IntValue; }
    }

    bool _BoolValue;
    public bool BoolValue
    {
        get { return _BoolValue; }
    }

    /// <summary>
    /// Answers from the typed field, so after setValueFromString("2.5") on an Int property this
    /// returns "0".
    /// </summary>
    public string getValueAsString()
    {
        switch (propertyType)
        {
            case PropertyType.Float:
                return _FloatValue.ToString();
            case PropertyType.Int:
                return _IntValue.ToString();
            case PropertyType.String:
                return _StringValue;
            case PropertyType.Bool:
                return _BoolValue.ToString();
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// A String value is reparsed with the invariant culture on each call and gives 0 when parsing
    /// fails; Bool maps to 1 or 0.
    /// </summary>
    public float getValueAsFloat()
    {
        switch (propertyType)
        {
            case PropertyType.Float:
                return _FloatValue;
            case PropertyType.Int:
                return _IntValue;
            case PropertyType.String:
                float sFloat;
                float.TryParse(_StringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out sFloat);
                return sFloat;
            case PropertyType.Bool:
                return _BoolValue ? 1 : 0;
            default:
                return 0;
        }
    }

    //always assumes it's a string
    public void setValueFromString(string s)
    {
        // Each failed TryParse sets its field to 0 or false. Example: "2.5" gives float 2.5, int 0
        // and false. int uses the current culture and float the invariant culture with thousands
        // allowed, so "1,000" gives float 1000 but int 0.
        _StringValue = s;

        int.TryParse(_StringValue, out _IntValue);
        float.TryParse(_StringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _FloatValue);
        bool.TryParse(_StringValue, out _BoolValue);
    }

    public GameProperty()
    {
        initBase();
    }

    public GameProperty(string s)
    {
        initBase();
        _propertyID = s;
    }

    /// <summary>
    /// Copies every field, which gives each config values that are independent of the property it
    /// was copied from.
    /// </summary>
    public GameProperty(GameProperty gp)
    {
        initBase();
        _propertyID = gp._propertyID;
        _StringValue = gp._StringValue;
        _FloatValue = gp._FloatValue;
        _IntValue = gp._IntValue;
        _BoolValue = gp._BoolValue;
        _propertyType = gp._propertyType;

    }

    /// <summary>
    /// Every constructor runs this, so a new property has an empty ID, type Int, zero numbers,
    /// false and a null string.
    /// </summary>
    void initBase()
    {
        _propertyID = string.Empty;
        _propertyType = PropertyType.Int;
    }

    public void JsonDeserialize(string json)
    {
        Dictionary<string, string> jsonTable = Json.decode<Dictionary<string, string>>(json);
        if (jsonTable.ContainsKey("propertyID"))
        {
            _propertyID = jsonTable["propertyID"];
        }

        if (jsonTable.ContainsKey("propertyType"))
        {
            string recvPropType = jsonTable["propertyType"];
            // Matches the received name against the first four PropertyType values; an unknown
            // name keeps the current type, which is Int for a new property.
            for (int i = 0; i < 4; i++)
            {
                if (recvPropType == ((PropertyType)i).ToString())
                {
                    _propertyType = ((PropertyType)i);
                }
            }

        }

        //at this point we set the actual value
        //preloaded values can be with difference type
        //so we always reload them

        switch (propertyType)
        {
            case PropertyType.Float:
                _FloatValue = 0;
                if (jsonTable.ContainsKey("FloatValue"))
                {
                    float.TryParse(jsonTable["FloatValue"], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _FloatValue);
                }

                // The cast truncates toward zero, so 2.7 becomes int 2; the bool is true only
                // above zero.
                _IntValue = (int)_FloatValue;
                _StringValue = _FloatValue.ToString();
                _BoolValue = (_FloatValue > 0);
                break;
            case PropertyType.Int:
                _IntValue = 0;
                if (jsonTable.ContainsKey("IntValue"))
                {
                    int.TryParse(jsonTable["IntValue"], out _IntValue);
                }

                _FloatValue = (float)_IntValue;
                _StringValue = _IntValue.ToString();
                // Negative values count as false, so -1 gives false.
                _BoolValue = (_IntValue > 0);
                break;
            case PropertyType.String:
                _StringValue = string.Empty;
                if (jsonTable.ContainsKey("StringValue"))
                {
                    _StringValue = jsonTable["StringValue"];
                }

                // Any text that fails a parse leaves that field at 0 or false.
                int.TryParse(_StringValue, out _IntValue);

                float.TryParse(_StringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _FloatValue);

                bool.TryParse(_StringValue, out _BoolValue);
                break;
            case PropertyType.Bool:
                _BoolValue = false;
                if (jsonTable.ContainsKey("BoolValue"))
                {
                    bool.TryParse(jsonTable["BoolValue"], out _BoolValue);
                }

                // Derived numbers are 1 or 0, and the text is True or False.
                _FloatValue = _BoolValue ? 1 : 0;
                _IntValue = _BoolValue ? 1 : 0;
                _StringValue = _BoolValue.ToString();
                break;
        }

    }

    /// <summary>
    /// Builds one tab-separated line with the ID, the type name and the value text, ending in a
    /// newline.
    /// </summary>
    internal string LogString()
    {
        string s = propertyID + "\t";
        s += propertyType.ToString() + "\t";
        s += getValueAsString() + "\n";
        return s;
    }
}
