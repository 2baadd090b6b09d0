Games><Game><Name>Sky Hopper</Name><Bundle>com.example.skyhopper</Bundle><Image>../blank.png</Image></Game></Games>
